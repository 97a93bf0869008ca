/*
 * Asks the main camera's CameraMovement to shake each time this object is enabled.
 */
using UnityEngine;

public class ScreenShaker : MonoBehaviour
{
	public float Intesity, Duration;

    private void OnEnable()
    {
        Camera.main.GetComponent<CameraMovement>().ScreenShake(Duration, Intesity);
    }
}
