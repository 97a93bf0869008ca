/*
 * Makes a 2D camera follow the player through its Rigidbody2D, clamped inside fixed borders, with
 * an optional screen shake. ScreenShake raises the shared intensity and duration, a per-frame
 * coroutine decays them, and FixedUpdate adds the shake to the clamped destination before easing
 * toward it.
 */
using System.Collections;
using UnityEngine;

public class CameraMovement : MonoBehaviour {
	public float dampTime = 0.15f;
	public Transform target;
    public float ScreenHeight;
    public float ScreenWidth;

	private float TopBorder;
	private float BotBorder;
	private float RightBorder;
	private float LeftBorder;

    private Rigidbody2D Rigid;

    //Screenshake

    private float CurrentIntesity;
    private float CurrentDuration;
    private float HighestIntesity;



	// Use this for initialization
	void Start () {
        ScreenHeight = Camera.main.orthographicSize * 2;
        ScreenWidth = ScreenHeight * Screen.width / Screen.height;

		// With orthographicSize 5, ScreenHeight is 10 and TopBorder is 45; BotBorder starts at
		// zero, so subtracting gives -45, mirroring the top.
		TopBorder = 50 - 0.5f*ScreenHeight;
		BotBorder -= TopBorder;
		RightBorder = 50 - 0.5f*ScreenWidth;
		LeftBorder -= RightBorder;

        Rigid = GetComponent<Rigidbody2D>();

        StartCoroutine(ScreenShakeCR());

        target = WaveManager.instance.Player.transform;
	}

	void FixedUpdate () {
		if (target != null) {
			Vector3 point = GetComponent<Camera>().WorldToViewportPoint (target.position);
			Vector3 delta = target.position - GetComponent<Camera>().ViewportToWorldPoint (new Vector3 (0.5f, 0.5f, point.z));
			Vector3 destination = transform.position + delta;

			if (destination.x >= RightBorder)
				destination.x = RightBorder;
			if (destination.x <= LeftBorder)
				destination.x = LeftBorder;
			if (destination.y >= TopBorder)
				destination.y = TopBorder;
			if (destination.y <= BotBorder)
				destination.y = BotBorder;

            if(CurrentIntesity > 0) {
                Vector3 ShakeValue = Random.insideUnitCircle.normalized * CurrentIntesity * 1f;
                destination += ShakeValue;
            }

            // At the default dampTime of 0.15, each physics step covers 15% of the remaining
            // distance.
            Rigid.MovePosition((Vector2) Vector3.Lerp(Rigid.position, destination, dampTime));
		}
	}

    /// <summary>
    /// Only a stronger shake replaces the intensity, and only a longer one replaces the duration.
    /// </summary>
    public void ScreenShake(float Duration, float Intesity) {
        if(Intesity > CurrentIntesity) {
            CurrentIntesity = Intesity;
            if(Intesity > HighestIntesity) HighestIntesity = Intesity;
        }
        if(Duration > CurrentDuration) CurrentDuration = Duration;
    }

    IEnumerator ScreenShakeCR() {
        while(true) {
            if(CurrentIntesity > 0) {
                // Intensity falls by HighestIntesity/CurrentDuration per second, so a shake of
                // intensity 2 over duration 0.5 loses 4 per second and ends after about half a
                // second.
                CurrentIntesity -= (HighestIntesity / CurrentDuration) * Time.deltaTime;
            }
            else {
                HighestIntesity = 0;
                CurrentDuration = 0;
            }
            
            yield return null;
        }
    }
}
