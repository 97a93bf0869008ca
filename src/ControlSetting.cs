/*
 * Binds the control settings panel to both the saved settings and the live joysticks. Each slider
 * or mode handler writes DataManager.instance.ActiveSettings and pushes the value into
 * InputManager's move and shoot joysticks, which in fixed mode then snap to their fixed spots.
 * OnEnable copies the saved values back into the sliders and toggles and sets the ContentSwitch's
 * ActiveIndex so the matching mode panel is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ControlSetting : MonoBehaviour {

	public Slider VerticalSlider;
	public Slider HorizontalSlider;
	public Slider JoystickSizeSlider;

	public Toggle FixedModeToggle;
	public Toggle DynamicModeToggle;
	public Toggle MoveableModeToggle;

	public ContentSwitch SwitchComponent;

	public void ChangeVerticalDistance(){
		DataManager.instance.ActiveSettings.FixedVerticalDistance = VerticalSlider.value;

		// Only the y part of AnchorDistance changes; the reset moves each joystick to its new
		// fixed position.
		InputManager.instance.MoveJoystick.AnchorDistance = new Vector2(InputManager.instance.MoveJoystick.AnchorDistance.x, VerticalSlider.value);
		InputManager.instance.MoveJoystick.ResetToFixedPosition();


		InputManager.instance.ShootJoystick.AnchorDistance = new Vector2(InputManager.instance.ShootJoystick.AnchorDistance.x, VerticalSlider.value);
		InputManager.instance.ShootJoystick.ResetToFixedPosition();
	}

	public void ChangeHorizontalDistance(){
		DataManager.instance.ActiveSettings.FixedHorizontalDistance = HorizontalSlider.value;

		InputManager.instance.MoveJoystick.AnchorDistance = new Vector2(HorizontalSlider.value, InputManager.instance.MoveJoystick.AnchorDistance.y);
		InputManager.instance.MoveJoystick.ResetToFixedPosition();


		InputManager.instance.ShootJoystick.AnchorDistance = new Vector2(HorizontalSlider.value, InputManager.instance.MoveJoystick.AnchorDistance.y);
		InputManager.instance.ShootJoystick.ResetToFixedPosition();
	}

	public void ChangeSize(){
		DataManager.instance.ActiveSettings.JoystickSize = JoystickSizeSlider.value; 
		// Mode 0 is fixed mode, whose bounds are recomputed before the new size is applied.
		if(InputManager.instance.ControlMode == 0){
			InputManager.instance.GetFixedJoystickBounds();
		}
		InputManager.instance.MoveJoystick.UpdateSize(JoystickSizeSlider.value);
		InputManager.instance.ShootJoystick.UpdateSize(JoystickSizeSlider.value);
	}

	public void ChangeControlMode(int mode){
		DataManager.instance.ActiveSettings.ControlMode = mode;
		InputManager.instance.ControlMode = mode;
		// The switch hides the panel of the old mode (its ActiveIndex), then reveals the new one.
		SwitchComponent.Switch(mode);

		// Fixed mode recomputes bounds, repositions and shows the move joystick, and shows the
		// shoot joystick only without auto-aim; any other mode hides both.
		if(mode == 0){
			InputManager.instance.GetFixedJoystickBounds();
			InputManager.instance.MoveJoystick.ResetToFixedPosition();
			InputManager.instance.ShootJoystick.ResetToFixedPosition();

			InputManager.instance.MoveJoystick.AppearJoystick();
			if(!InputManager.instance.UseAutoAim){
				InputManager.instance.ShootJoystick.AppearJoystick();
			}
		}else{
			InputManager.instance.MoveJoystick.DisappearJoystick();
			InputManager.instance.ShootJoystick.DisappearJoystick();
		}
	}

	void OnEnable(){
		UpdateSliders();
		UpdateToggles();
	}

	void UpdateSliders(){
		VerticalSlider.value = DataManager.instance.ActiveSettings.FixedVerticalDistance;
		HorizontalSlider.value = DataManager.instance.ActiveSettings.FixedHorizontalDistance;
		JoystickSizeSlider.value = DataManager.instance.ActiveSettings.JoystickSize;
	}

	void UpdateToggles(){
		// Modes 0, 1 and 2 select the fixed, dynamic and moveable toggles; other values leave the
		// toggles unchanged.
		switch(DataManager.instance.ActiveSettings.ControlMode){
			case 0:
				FixedModeToggle.isOn = true;
				break;
			case 1:
				DynamicModeToggle.isOn = true;
				break;
			case 2:
				MoveableModeToggle.isOn = true;
				break;
		}

		// Set directly rather than through Switch, so a later reveal uses this index without first
		// hiding another panel.
		SwitchComponent.ActiveIndex = DataManager.instance.ActiveSettings.ControlMode;
	}
}
