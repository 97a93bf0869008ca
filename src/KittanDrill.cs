/*
 * Fires drills in a loop: after an initial wait, any frame with aim input or auto-aim spawns a
 * drill at this transform, then waits Cooldown before checking again.
 */
using UnityEngine;
using System.Collections;
public class KittanDrill : MonoBehaviour {
	public float Cooldown;
	public GameObject DrillProjectile;
	public AudioClip ChargingSound;
	AudioSource AudioComp;

	void Start(){
		AudioComp = GetComponent<AudioSource>();
		AudioComp.clip = ChargingSound;
		StartCoroutine(MainUpdate());
	}
	IEnumerator MainUpdate(){
		yield return Yielders.Get(1.0f);	//Stupid fix for some bug
		while (true){
			if (InputManager.instance.ShootValue.x != 0 || InputManager.instance.ShootValue.y != 0 || InputManager.instance.UseAutoAim){
				GameObject FiredDrill = ObjectManager.instance.RespawnObject(DrillProjectile,transform.position,transform.rotation);
				// Particle rotation is in radians with the opposite sign of the z angle, so z = 90
				// degrees gives about -1.571.
				FiredDrill.transform.Find("Trail").GetComponent<ParticleSystem>().startRotation = -transform.eulerAngles.z * Mathf.Deg2Rad;
				yield return Yielders.Get(Cooldown);
			}
			yield return null;
		}
	}
}
