using System;

[Serializable]
public class PrefData {
	public int ControlMode = 1;	//0 = fixed, 1 = dynamic, 2 = moveable joysticks for android

	/// <summary>
	/// Sizes are in pixels; 64 is the smallest size given for small screens.
	/// </summary>
	public float JoystickSize = 120;	//min = 64, approximate bounds for android devices, that we can support small devices [4.5in and lower]
	public float FixedVerticalDistance = 120;
	public float FixedHorizontalDistance = 80;

	/// <summary>
	/// Lower values zoom out, showing more of the field.
	/// </summary>
	public float ScreenScale = 1f;	//0-1f, the 'zoom' of game, lower = zoomed out more
}
