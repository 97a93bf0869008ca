/*
 * Keeps a projectile harmless until charged: enabling turns its circle collider off, ChargingDrill
 * restores the starting damage, plays the drill sound, turns the collider on and aligns the
 * effect, and disabling puts back the SoundOnFired clip.
 */
using UnityEngine;

public class KittanDrillRampage : MonoBehaviour {
	public ParticleSystem DrillEffect;
	public AudioClip DrillSound;
	Projectile projectile;
	AudioSource audioSource;
	CircleCollider2D colliderComp;
	AudioClip defaultSound;
	int defaultDamage;

	/// <summary>
	/// Must run before ChargingDrill, since it caches the starting damage and sound.
	/// </summary>
	void Awake () {
		projectile = GetComponent<Projectile>();
		audioSource = GetComponent<AudioSource>();
		colliderComp = GetComponent<CircleCollider2D>();
		defaultDamage = projectile.Damage;
		defaultSound = projectile.SoundOnFired;
	}

	void OnEnable(){
		colliderComp.enabled = false;
	}

	void OnDisable(){
		audioSource.clip = defaultSound;
	}

	//This happens when the ANIMATION fires
	public void ChargingDrill(){
		projectile.Damage = defaultDamage;
		audioSource.clip = DrillSound;
		audioSource.Play();
		colliderComp.enabled = true;
		DrillEffect.startRotation = -transform.eulerAngles.z * Mathf.Deg2Rad;
	}
}
