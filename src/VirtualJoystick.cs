using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On-screen stick; writes a -1..1 value to InputManager as movement or shooting input.
/// </summary>
public class VirtualJoystick : MonoBehaviour
{
    public Vector2 InputValue;
    public bool IsShootingJoystick;
    public int ControlMode;

    public float JoystickSize = 165f;
    public float RelativeMaxStickDistance;
    public Vector2 AnchorDistance;

    public RectTransform StickRect;

    private Vector2 screenPos;
    private float halfSize, maxStickDistance;

    private CanvasGroup canvasGroupComp;
    private RectTransform rectComp;

    void Awake()
    {
        // Position and size come from saved settings, overriding inspector values.
        this.AnchorDistance = new Vector2(DataManager.instance.ActiveSettings.FixedHorizontalDistance, DataManager.instance.ActiveSettings.FixedVerticalDistance);

        this.JoystickSize = DataManager.instance.ActiveSettings.JoystickSize;

        this.rectComp = GetComponent<RectTransform>();

        this.canvasGroupComp = GetComponent<CanvasGroup>();

        this.ResetToFixedPosition();

        this.UpdateSize(this.JoystickSize);

        // Any control mode above 0 anchors to the bottom-left corner, so anchoredPosition equals
        // screen pixels in MoveJoystick.
        if(InputManager.instance.ControlMode > 0)
        {
            this.rectComp.anchorMax = Vector2.zero;
            this.rectComp.anchorMin = Vector2.zero;
        }
    }

    // Update joystick size depending on the button size
    public void UpdateSize(float size)
    {
        this.JoystickSize = size;
        this.rectComp.sizeDelta = Vector2.one * this.JoystickSize;
        // The stick scales with the base, e.g. 165 gives a stick of about 70.
        this.StickRect.sizeDelta = Vector2.one * this.JoystickSize * 0.4242f;
        // Stick travel is set for a 165 base and scales in proportion; a 330 base doubles it.
        this.maxStickDistance = this.RelativeMaxStickDistance * (this.rectComp.sizeDelta.x / 165f);

        this.halfSize = this.rectComp.sizeDelta.x / 2f;
    }

    public void ResetToFixedPosition()
    {
        if(!this.IsShootingJoystick)
        {
            this.rectComp.anchorMin = Vector2.zero;
            this.rectComp.anchorMax = Vector2.zero;
            this.rectComp.anchoredPosition = this.AnchorDistance;

            this.screenPos = this.rectComp.anchoredPosition;
        }
        else
        {
            this.rectComp.anchorMin = new Vector2(1,0);
            this.rectComp.anchorMax = new Vector2(1,0);
            // The shooting stick mirrors the anchor distance from the bottom-right corner.
            this.rectComp.anchoredPosition = new Vector2(-this.AnchorDistance.x, this.AnchorDistance.y);

            // screenPos is kept in screen pixels, so the right-anchored offset is added to
            // Screen.width.
            this.screenPos = new Vector2(Screen.width + this.rectComp.anchoredPosition.x, this.rectComp.anchoredPosition.y);
        }

        // With auto-aim on, the stick stays invisible after a reset.
        if(!InputManager.instance.UseAutoAim)
        {
            this.AppearJoystick();
        }
    }

    public void DisappearJoystick()
    {
        this.canvasGroupComp.alpha = 0;
    }

    public void AppearJoystick()
    {
        this.canvasGroupComp.alpha = 1;
        if(InputManager.instance.ControlMode > 0)
        {
            this.rectComp.anchorMax = Vector2.zero;
            this.rectComp.anchorMin = Vector2.zero;
        }
    }

    /// <summary>
    /// Moves the joystick to the tapped position
    /// </summary>
    /// <param name="newPos">The tapped screen position</param>
    public void MoveJoystick(Vector2 newPos)
    {
        // Clamps by half the base size so the whole base stays on screen.
        if(newPos.x < this.halfSize)
        {
            newPos.x = this.halfSize;
        }
        else if(newPos.x > Screen.width - this.halfSize)
        {
            newPos.x = Screen.width - this.halfSize;
        }

        if(newPos.y < this.halfSize)
        {
            newPos.y = this.halfSize;
        }
        else if(newPos.y > Screen.height - this.halfSize)
        {
            newPos.y = Screen.height - this.halfSize;
        }
        
        this.rectComp.anchoredPosition = newPos;
        
        this.screenPos = newPos;
    }

    /// <summary>
    /// Accepts the touch input from the InputManager
    /// </summary>
    /// <param name="touchPos">The current touch position on the screen</param>
    /// <param name="moveable">Specify movability of the control ("Movable" and "Semi-Movable" Control Modes)</param>
    public void AcceptInput(Vector2 touchPos, bool moveable = false)
    {
        // Offset from the stick centre in screen pixels, compared as squares to skip a square
        // root.
        Vector2 tempScreenPos = touchPos - this.screenPos;
        float tempScreenSqrDistance = tempScreenPos.sqrMagnitude;

        if(tempScreenSqrDistance > this.maxStickDistance * this.maxStickDistance)
        {
            // The distance of the touch position from the Joystick position is bigger than the max Stick distance
            Vector2 maxDistanceFixedScreenPos = tempScreenPos.normalized * this.maxStickDistance;
            
            if(moveable)
            {
                // In movable modes the base follows the finger so the touch sits exactly at max
                // reach.
                this.MoveJoystick(touchPos - maxDistanceFixedScreenPos);
            }

            this.StickRect.anchoredPosition = maxDistanceFixedScreenPos;
        }
        else
        {
            // The distance of the touch position from the Joystick position is smaller than the max distance
            this.StickRect.anchoredPosition = tempScreenPos;            
        }

        // InputValue will be between -1 and 1
        this.InputValue.x = this.StickRect.anchoredPosition.x / this.maxStickDistance;
        // Dividing by max travel keeps each axis within -1..1; a zero maxStickDistance would give
        // NaN.
        this.InputValue.y = this.StickRect.anchoredPosition.y / this.maxStickDistance;
        this.UpdateInput();
    }

    /// <summary>
    /// Resets the anchoredPosition of the Joystick and Input Values
    /// </summary>
    public void ResetInput()
    {
        this.StickRect.anchoredPosition = Vector2.zero;
        this.InputValue = Vector2.zero;
        this.UpdateInput();
    }

    // Forward the InputValue to InputManager
    private void UpdateInput()
    {
        if(this.IsShootingJoystick)
        {
            InputManager.instance.ShootValue = this.InputValue;
        }
        else
        {
            InputManager.instance.MovementValue = this.InputValue;
        }
    }
}
