/*
 * While DamageOn, a Player-tagged collider takes Damage on every physics step it stays inside.
 */
using UnityEngine;

public class LaserBeam : MonoBehaviour {
	public int Damage;
	public bool DamageOn;
	void OnTriggerStay2D(Collider2D ObjectHit){
		if (DamageOn && ObjectHit.tag == "Player"){
			ObjectHit.GetComponent<PlayerShip>().DamagePlayer(Damage);
		}
	}
}
