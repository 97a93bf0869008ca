/*
 * Drives the player ship each physics step from the InputManager movement vector or, failing that,
 * the raw keyboard axes. It sets Rigidbody2D velocity and eases the ship toward its heading unless
 * the weapon aimed recently; with no input it coasts to a stop. It also places a UI indicator over
 * the ship, turned toward the last movement angle.
 */
using UnityEngine;

public class PlayerShipMovement : MonoBehaviour
{
	private PlayerShip Player;
	private RectTransform MovementIndicator;
	private float Speed;
	private Vector2 MoveInput;
	private Vector2 MoveVector;
	public float MoveAngle;
	public bool AllowMove = true;
	private bool IsMoving;

	private Rigidbody2D rigidComp;

	/// <summary>
	/// Set by the weapon whenever it aims; movement only turns the ship once this is 1 s (stick) or
	/// 0.5 s (keys) old.
	/// </summary>
	public float lastRotationUpdate;

	private void Start()
	{
		Player = GetComponent<PlayerShip>();
		Speed = Player.Speed;
		MovementIndicator = GameObject.Find("MovementIndicator").GetComponent<RectTransform>();
		rigidComp = GetComponent<Rigidbody2D>();
	}

	private void FixedUpdate()
	{
		if (AllowMove && (InputManager.instance.MovementValue.x != 0f || InputManager.instance.MovementValue.y != 0f))
		{
			MoveInput = InputManager.instance.MovementValue;
			MoveAngle = Mathf.Atan2(MoveInput.y, MoveInput.x) * Mathf.Rad2Deg;
			MoveVector = new Vector2(MoveInput.x * Speed, MoveInput.y * Speed);
			// Undoes slow motion by TimeAffection. At time scale 0.5 with TimeAffection 0 the
			// velocity is doubled, so real-time speed is unchanged; at TimeAffection 1 it stays as
			// is.
			rigidComp.velocity = MoveVector + (MoveVector / Time.timeScale - MoveVector) * (1f - PowerUpManager.instance.TimeAffection);

			if (lastRotationUpdate + 1f <= Time.time)
			{
				transform.eulerAngles = new Vector3(0f, 0f, Mathf.LerpAngle(transform.eulerAngles.z, MoveAngle - 90f, Time.deltaTime * 10f));
			}
		}
		else if (AllowMove && (Input.GetAxisRaw("Horizontal") != 0f || Input.GetAxisRaw("Vertical") != 0f))
		{
			MoveInput = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
			MoveAngle = Mathf.Atan2(MoveInput.y, MoveInput.x) * Mathf.Rad2Deg;
			// Scaling each axis by |cos| or |sin| of the angle keeps diagonals at Speed: keys (1,
			// 1) give 45°, so each component is 0.707 × Speed.
			MoveVector = new Vector2(MoveInput.x * Mathf.Abs(Mathf.Cos(MoveAngle * Mathf.Deg2Rad)) * Speed, MoveInput.y * Mathf.Abs(Mathf.Sin(MoveAngle * Mathf.Deg2Rad)) * Speed);
			rigidComp.velocity = Time.timeScale == 1f ? MoveVector : MoveVector + (MoveVector / Time.timeScale - MoveVector) * (1f - PowerUpManager.instance.TimeAffection);

			if (lastRotationUpdate + 0.5f <= Time.time)
			{
				transform.eulerAngles = new Vector3(0f, 0f, Mathf.LerpAngle(transform.eulerAngles.z, MoveAngle - 90f, Time.deltaTime * 10f));
			}
		}
		else
		{
			GetComponent<Rigidbody2D>().velocity = Vector2.Lerp(GetComponent<Rigidbody2D>().velocity, Vector2.zero, Time.deltaTime / Time.timeScale * 10f);
		}

		Vector2 ScreenPosition = Camera.main.WorldToScreenPoint(WaveManager.instance.Player.transform.position);
		// Offset of the ship from the screen centre in pixels. MoveAngle persists after input
		// stops, so the indicator keeps its last heading.
		MovementIndicator.anchoredPosition = ScreenPosition - new Vector2(Screen.width, Screen.height) / 2;
		MovementIndicator.eulerAngles = new Vector3(0f, 0f, Mathf.LerpAngle(MovementIndicator.eulerAngles.z, MoveAngle - 90f, Time.deltaTime * 10f));
	}
}
