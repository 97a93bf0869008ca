/*
 * Maps a UI Toggle to InputManager's auto-aim setting and shows or hides the shooting joystick to
 * match.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoAimToggle : MonoBehaviour
{
    public Text OnOffText;

    Toggle toggleComponent;

    void Awake()
    {
        toggleComponent = GetComponent<Toggle>();
        toggleComponent.onValueChanged.AddListener((value) => { OnToggleChange(value); });
    }

    void OnToggleChange(bool newValue)
    {
        // The toggle's value is inverted, so a checked toggle turns auto-aim off.
        newValue = !newValue;
        InputManager.instance.UseAutoAim = newValue;

        if (newValue)
        {
            InputManager.instance.ShootJoystick.DisappearJoystick();
        }
        else
        {
            // The joystick comes back only when ControlMode is 0.
            if (InputManager.instance.ControlMode == 0)
            {
                InputManager.instance.ShootJoystick.AppearJoystick();
            }
        }
    }
}
