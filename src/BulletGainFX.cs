/*
 * Pulls this effect toward the player over about one second after each enable, then places it on
 * the player and recycles it through ObjectManager.
 */
using UnityEngine;
using System.Collections;

public class BulletGainFX : MonoBehaviour
{
    public GameObject[] Particles;
	
	void OnEnable ()
    {
        StartCoroutine(ParticleMovement());
	}

    IEnumerator ParticleMovement()
    {
        float CurrentStep = 0;

        while (CurrentStep < 1)
        {
            CurrentStep += Time.deltaTime;

            Vector3 MovementVector = WaveManager.instance.Player.transform.position - transform.position;

            // Each frame moves by CurrentStep times the remaining gap, so the pull speeds up; the
            // final snap lands it exactly on the player.
            transform.position += CurrentStep * MovementVector;

            yield return null;
        }
        transform.position = WaveManager.instance.Player.transform.position;
        ObjectManager.instance.RecycleObject(this.gameObject, Particles, 0.2f, false);
    }
}
