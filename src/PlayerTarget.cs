/*
 * Moves this object each physics step toward a point ahead of the player by 1.5 times its
 * velocity, so at velocity (4, 0) it eases toward 6 units in front.
 */
using UnityEngine;

public class PlayerTarget : MonoBehaviour
{
	public bool IsFollowPlayer = true;
	private Transform PlayerTransform;
	private Rigidbody2D rigidComp;

	private void Start()
	{
		PlayerTransform = WaveManager.instance.Player.transform;
		rigidComp = PlayerTransform.gameObject.GetComponent<Rigidbody2D>();
	}

	private void FixedUpdate()
	{
		if (PlayerTransform && IsFollowPlayer)
		{
			transform.position = Vector3.Lerp(transform.position, PlayerTransform.position + new Vector3(rigidComp.velocity.x, rigidComp.velocity.y, 0f) * 1.5f, Time.deltaTime * 1.5f);
		}
	}
}
