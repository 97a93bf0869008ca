/*
 * Each frame the object is placed at its start position plus the main camera's position times
 * Ratio, so a Ratio of 0 keeps it fixed in the world.
 */
using UnityEngine;

public class Parallax : MonoBehaviour 
{
	public 		float			Ratio;
	private 	Vector3			initPos;

	void Awake()
	{
		initPos = transform.position;
	}

	void Update () 
	{
		Vector3 camPos = Camera.main.transform.position;
		transform.position = initPos + new Vector3(camPos.x * Ratio, camPos.y * Ratio, 0);	
	}
}
