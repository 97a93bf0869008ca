/*
 * Keeps the shared PlayerTarget pinned to this decoy's position for DecoyTime seconds while firing
 * every FireDelay seconds, then lets the target follow the player again. AutoRecycle is given
 * DecoyTime plus one second.
 */
using UnityEngine;
using System.Collections;

public class Decoy : MonoBehaviour {

	public float DecoyTime;
	public float TimeRemaining;
	public float FireDelay;

	PlayerTarget TargetCache;
	PlayerShooter ShooterComp;

	void Awake(){
		ShooterComp = GetComponent<PlayerShooter>();
	}

	void OnEnable(){
		TargetCache = FindObjectOfType<PlayerTarget>();
		TimeRemaining = DecoyTime;
		GetComponent<AutoRecycle>().Delay = DecoyTime + 1;

		StartCoroutine(DecoyStart());
	}

	IEnumerator DecoyStart(){
		StartCoroutine(FireBullets());
		
		while(TimeRemaining > 0){
			TimeRemaining -= Time.deltaTime;
			// Set every frame, so the target stays on the decoy for the whole time.
			TargetCache.IsFollowPlayer = false;

			TargetCache.transform.position = transform.position;

			yield return null;
		}

		TargetCache.IsFollowPlayer = true;
	}

	IEnumerator FireBullets(){
		// Runs until Unity stops this object's coroutines, as it does when the object is
		// deactivated.
		while(true){
			yield return Yielders.Get(FireDelay);
			ShooterComp.FireSequence(0);
		}
	}
}
