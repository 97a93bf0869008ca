/*
 * OpenShield sets invulnerability and restarts the one timer, so reopening extends it; the flag
 * clears after the Yielders.Get(Duration) wait.
 */
using UnityEngine;
using System.Collections;
public class InvulnShield : MonoBehaviour {
	public float Duration;
	public bool IsInvulnerable;

	public void OpenShield(){
		IsInvulnerable = true;
		StopAllCoroutines();
		StartCoroutine(StopShield());
	}
	
	IEnumerator StopShield(){
		yield return Yielders.Get(Duration);
		IsInvulnerable = false;
	}
}
