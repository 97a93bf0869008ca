/*
 * Keeps a dropdown in step with the stored screen scale and, on each change, rescales the screen
 * and refreshes the joystick bounds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ResolutionDropdown : MonoBehaviour
{
    private Dropdown cmpDropdown;
    
    private void Awake()
    {
        cmpDropdown = GetComponent<Dropdown>();

        // Maps scale 1 to index 0, 0.75 to index 1 and any other value to 2, the same order
        // ScaleScreen uses.
        cmpDropdown.value = (DataManager.instance.ActiveSettings.ScreenScale == 1) ? 0 : (DataManager.instance.ActiveSettings.ScreenScale == 0.75f) ? 1 : 2;
        cmpDropdown.onValueChanged.AddListener(delegate
        {
            GameManager.instance.ScaleScreen(cmpDropdown.value);
            InputManager.instance.GetFixedJoystickBounds();
        });
    }
}
