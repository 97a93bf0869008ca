/*
 * Spins by RotationPerFrame degrees every frame. UpdatePosition places it on a circle around the
 * player whose radius is the Crosshair's Distance.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponIndicator : MonoBehaviour 
{
	public float RotationPerFrame;
	public Image Ring;

	private float Distance;

	void Start()
	{
		Distance = FindObjectOfType<Crosshair>().Distance;
	}

	void Update()
	{
		this.transform.Rotate(new Vector3(0,0,RotationPerFrame));
	}

	public void UpdatePosition(float Angle)
	{
		// Adding 90 makes an angle of 0 point up: 0 becomes 90°, which puts the indicator at (0,
		// Distance) above the player.
		Angle += 90;
		Angle *= Mathf.Deg2Rad;
	
		this.transform.position = WaveManager.instance.Player.transform.position 
		+ new Vector3(Mathf.Cos(Angle) * Distance, Mathf.Sin(Angle) * Distance);
	}
}
