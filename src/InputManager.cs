using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Routes touch or mouse into one of three stick modes and exposes MovementValue and ShootValue;
/// both are forced to zero every frame while paused.
/// </summary>
public class InputManager : MonoBehaviour {
	//This is the main script for control input. Regardless of platform and input method.. whether using touchscreen or mouse

	private static InputManager _instance;
	/// <summary>
	/// Lazily finds the scene instance on first access, so any caller before one exists gets null.
	/// </summary>
	public static InputManager instance{
		get{
			if(_instance == null){
				_instance = FindObjectOfType<InputManager>(); 
			}
			return _instance;
		}
	}  


	public bool UseTouch;
	public bool UseAutoAim = true;		//For android use only

	public VirtualJoystick MoveJoystick;
	public VirtualJoystick ShootJoystick;

	/// <summary>
	/// 0 selects fixed, 1 dynamic, 2 moveable sticks; any other value leaves Update handling no
	/// input.
	/// </summary>
	public int ControlMode;

	/// <summary>
	/// -1 means no finger owns the stick; a fingerId is stored while one does, so each stick
	/// follows one finger only.
	/// </summary>
	private int moveFingerIndex = -1;
	private int shootFingerIndex = -1;

	public Vector2 MovementValue;
	public Vector2 ShootValue;

	Vector2 moveJoystickBoundMin;
	Vector2 moveJoystickBoundMax;
	Vector2 shootJoystickBoundMin;
	Vector2 shootJoystickBoundMax;


	

	void Start () {
		
		// Read once here, so a settings change needs a restart of this component to take effect.
		ControlMode = DataManager.instance.ActiveSettings.ControlMode;

		MoveJoystick.ControlMode = ControlMode;
		ShootJoystick.ControlMode = ControlMode;

		if (ControlMode == 0) {		//fixed joystick

			MoveJoystick.ResetToFixedPosition ();	//first we set back the joystick to its original fixed position
			ShootJoystick.ResetToFixedPosition ();
			// Bounds are only computed in fixed mode; other modes never read them.
			GetFixedJoystickBounds ();	//then get its left,right,bottom,and top bounds, so we can create the 'area' of the joystick

		}
		else{	//dynamic/moveable joystick
			MoveJoystick.DisappearJoystick ();
			ShootJoystick.DisappearJoystick ();
		}
	}


	public void ActivateSkill(){
	}


	void Update () {
		

		// Zeroing before returning keeps the ship from drifting on a stale value while paused.
		if (TimeManager.instance.IsPaused) {
			MovementValue = Vector2.zero;
			ShootValue = Vector2.zero;
			return;
		}
		if (Input.GetKeyDown (KeyCode.Escape)) {	//open or close pause popup in this function because it IS the input manager
			TimeManager.instance.PauseGame ();
		}

		if (UseTouch) {	//Android input
			if (Input.touchCount > 0) {
				// Only the first two touches are read, one per stick; a third finger is ignored.
				for (int i = 0; i < Input.touchCount && i < 2; i++) {
					switch (ControlMode) {
					case 0:
						OnTouchFixedJoystick (Input.GetTouch(i).fingerId, Input.GetTouch(i).position, Input.GetTouch(i).phase);
						break;
					case 1:
						OnTouchDynamicJoystick (Input.GetTouch(i).fingerId, Input.GetTouch(i).position, Input.GetTouch(i).phase);
						break;
					case 2:
						OnTouchMoveableJoystick (Input.GetTouch(i).fingerId, Input.GetTouch(i).position, Input.GetTouch(i).phase);
						break;
					}
				}
			} else {	//mouse input

				switch (ControlMode) {
				case 0:
					if (Input.GetMouseButtonDown (0)) {
						// The mouse is given fingerId 10 so it cannot collide with touch ids 0 and
						// 1 from the two-touch loop.
						OnTouchFixedJoystick(10, Input.mousePosition, TouchPhase.Began);	//using 10 as a custom mouse fingerId, because it doesn't exceed 2
					}
					if (Input.GetMouseButton (0)) {
						// GetMouseButton is also true on the press frame, so Began is followed by
						// Moved in the same frame.
						OnTouchFixedJoystick(10, Input.mousePosition, TouchPhase.Moved);
					} 
					if (Input.GetMouseButtonUp (0)) {
						OnTouchFixedJoystick(10, Input.mousePosition, TouchPhase.Ended);
					}
					break;
				case 1:
					if (Input.GetMouseButtonDown (0)) {
						OnTouchDynamicJoystick(10, Input.mousePosition, TouchPhase.Began);
					}
					if (Input.GetMouseButton (0)) {
						OnTouchDynamicJoystick(10, Input.mousePosition, TouchPhase.Moved);
					} 
					if (Input.GetMouseButtonUp (0)) {
						OnTouchDynamicJoystick(10, Input.mousePosition, TouchPhase.Ended);
					}
					break;
				case 2:
					if (Input.GetMouseButtonDown (0)) {
						OnTouchMoveableJoystick(10, Input.mousePosition, TouchPhase.Began);
					}
					if (Input.GetMouseButton (0)) {
						OnTouchMoveableJoystick(10, Input.mousePosition, TouchPhase.Moved);
					} 
					if (Input.GetMouseButtonUp (0)) {
						OnTouchMoveableJoystick(10, Input.mousePosition, TouchPhase.Ended);
					}
					break;
				}

			}
		}
	}


	public void OnApplicationPause(bool pauseStatus) {
		// Without this check a second pause would be requested while one is already open.
		if(!TimeManager.instance.IsPaused){	//check, else we will open another pausepopup
			TimeManager.instance.PauseGame();	//when game is reopened after closing it, game will be paused
		}
	}
		
	//Takes the two fixed joystick area to its bounds to prevent out-of-area movements of joystick controls	
	public void GetFixedJoystickBounds(){	
		RectTransform MoveJoystickTransform = MoveJoystick.GetComponent<RectTransform> ();
		RectTransform ShootJoystickTransform = ShootJoystick.GetComponent<RectTransform> ();

		MoveJoystick.ResetToFixedPosition ();
		ShootJoystick.ResetToFixedPosition ();

		// Example: anchoredPosition (100,100) and size (120,120) give a box from (40,40) to
		// (160,160).
		moveJoystickBoundMin = MoveJoystickTransform.anchoredPosition - (MoveJoystickTransform.sizeDelta * 0.5f);
		moveJoystickBoundMax = moveJoystickBoundMin + MoveJoystickTransform.sizeDelta;

		shootJoystickBoundMin = new Vector2 (Screen.width, 0f) + ShootJoystickTransform.anchoredPosition - (ShootJoystickTransform.sizeDelta * 0.5f);
		shootJoystickBoundMax = shootJoystickBoundMin + ShootJoystickTransform.sizeDelta;
	}


	void OnTouchFixedJoystick(int fingerIndex, Vector2 touchPos, TouchPhase touchPhase){ 
		switch (touchPhase) {

		// The first stick whose area contains the touch claims it; move is tested first, so a
		// touch inside both goes to movement.
		case TouchPhase.Began:	//this is a bit messy since we're using this for both the joystick area and button action to lessen unity ui touchraycast cycles
			if (moveFingerIndex == -1) {
				if (touchPos.x >= moveJoystickBoundMin.x && touchPos.y >= moveJoystickBoundMin.y && touchPos.x <= moveJoystickBoundMax.x && touchPos.y <= moveJoystickBoundMax.y) {
					moveFingerIndex = fingerIndex;
					MoveJoystick.AcceptInput (touchPos, false);	//accept movements/inputs
					return;
				}
			}

			if (shootFingerIndex == -1 && UseAutoAim == false) {
				if (touchPos.x >= shootJoystickBoundMin.x && touchPos.y >= shootJoystickBoundMin.y && touchPos.x <= shootJoystickBoundMax.x && touchPos.y <= shootJoystickBoundMax.y) {
					shootFingerIndex = fingerIndex;
					ShootJoystick.AcceptInput (touchPos, false);	//accept movements/inputs
					return;
				}
			}
			break;

		case TouchPhase.Moved:
			if (fingerIndex == moveFingerIndex) {
				MoveJoystick.AcceptInput (touchPos, false);	//accept movements/inputs
			} else if (fingerIndex == shootFingerIndex) {
				ShootJoystick.AcceptInput (touchPos, false);
			} else{
				// A held finger that owns no stick retries claiming one, so dragging into an area
				// grabs it without lifting.
				goto case TouchPhase.Began;
			}
			break;

		case TouchPhase.Ended: 
			if (fingerIndex == moveFingerIndex) {
				MoveJoystick.ResetInput ();	//resets movement variable and joystick images to its normal position
				moveFingerIndex = -1;
			} else if(fingerIndex == shootFingerIndex){
				ShootJoystick.ResetInput ();
				shootFingerIndex = -1;
			}
			break;

		}
	}


	void OnTouchDynamicJoystick(int fingerIndex, Vector2 touchPos, TouchPhase touchPhase){ 
		switch (touchPhase) {

		case TouchPhase.Began:
			//On Auto Aim Mode, joystick for movement will 'appear' anywhere on the left-half of the screen
			//Else, when shoot joystick is 'present' on the right half, left-half will be for movement
			//Same idea, but tapper or released inside its respective areas will be accepted for input
			if (moveFingerIndex == -1) {	
				// With auto aim there is no shoot stick, so the whole screen width is movement
				// space.
				if (touchPos.x <= (UseAutoAim ? Screen.width : Screen.width / 2f)) {	
					moveFingerIndex = fingerIndex;
					MoveJoystick.AppearJoystick ();	//'appears' the joystick images
					MoveJoystick.MoveJoystick (touchPos);
					return;
				}
			}

			if (shootFingerIndex == -1 && UseAutoAim == false) {
				if (touchPos.x >= Screen.width / 2f) {
					shootFingerIndex = fingerIndex;
					ShootJoystick.AppearJoystick ();
					ShootJoystick.MoveJoystick (touchPos);
					return;
				}
			}
			break;

		case TouchPhase.Moved:
			if (fingerIndex == moveFingerIndex) {
				MoveJoystick.AcceptInput (touchPos, false);	//accept movements/inputs
			} else if (fingerIndex == shootFingerIndex) {
				ShootJoystick.AcceptInput (touchPos, false);
			}
			break;

		case TouchPhase.Ended: 
			if (fingerIndex == moveFingerIndex) {
				MoveJoystick.DisappearJoystick ();	//['disappear' the joystick images, for android, to prevent visible obstruction]
				MoveJoystick.ResetInput ();	
				moveFingerIndex = -1;
			} else if(fingerIndex == shootFingerIndex){
				ShootJoystick.DisappearJoystick ();
				ShootJoystick.ResetInput ();
				shootFingerIndex = -1;
			}
			break;

		}
	}


	void OnTouchMoveableJoystick(int fingerIndex, Vector2 touchPos, TouchPhase touchPhase){ 
		switch (touchPhase) {

		case TouchPhase.Began:	
			if (moveFingerIndex == -1) {
				if (touchPos.x <= Screen.width / 2f) {
					moveFingerIndex = fingerIndex;
					MoveJoystick.AppearJoystick ();
					MoveJoystick.MoveJoystick (touchPos);
					return;
				}
			}

			if (shootFingerIndex == -1 && UseAutoAim == false) {
				if (touchPos.x >= Screen.width / 2f) {
					shootFingerIndex = fingerIndex;
					ShootJoystick.AppearJoystick ();
					ShootJoystick.MoveJoystick (touchPos);
					return;
				}
			}
			break;

		case TouchPhase.Moved:
			if (fingerIndex == moveFingerIndex) {
				// Passing true lets the stick follow the finger as it drags, unlike the dynamic
				// mode.
				MoveJoystick.AcceptInput (touchPos, true);	//accept movements/inputs
			} else if (fingerIndex == shootFingerIndex) {
				ShootJoystick.AcceptInput (touchPos, true);
			}
			break;

		case TouchPhase.Ended: 
			if (fingerIndex == moveFingerIndex) {
				MoveJoystick.DisappearJoystick ();
				MoveJoystick.ResetInput ();	
				moveFingerIndex = -1;
			} else if(fingerIndex == shootFingerIndex){
				ShootJoystick.DisappearJoystick ();
				ShootJoystick.ResetInput ();
				shootFingerIndex = -1;
			}
			break;

		}
	}


	public void SpecialSkillInput(){
	}
}
