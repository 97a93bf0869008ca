/*
 * Gives the player health back on enemy kills while the power-up is active, and ends the power-up
 * when its timer runs out or its heals are used up. OnEnable registers the instance with
 * PowerUpManager and starts the duration timer. Each Lifesteal call either heals and sends a
 * particle from the enemy to the player, or, once MaxHeals heals have been given, spawns FinalHeal
 * and ends early. KillObject recycles any particles still moving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Handles the Lifesteal Power Up

public class PULifesteal : MonoBehaviour
{
    //References
    public GameObject LifestealParticle;

    //Core
    public float LifestealDuration;

    //Local
    public List<GameObject> Particles;
    public GameObject[] ParticleSystems;
    public int HealVal;
    public int MaxHeals;
    public GameObject FinalHeal;

    private int currentheal;

    #region Core

    //Handles cycle
    private void OnEnable()
    {
        // The coroutine waits before it touches anything, so the list and counter set just after
        // it are ready before KillObject can run.
        StartCoroutine(LifestealCycle());
        Particles = new List<GameObject>();
        PowerUpManager.instance.Lifesteals.Add(this);
        currentheal = 0;
    }
	private IEnumerator LifestealCycle()
    {
        yield return Yielders.Get(LifestealDuration);
        KillObject();
    }

    public void Lifesteal(Vector3 EnemyPosition)
    {
        if (currentheal < MaxHeals)
        {
            WaveManager.instance.Player.GetComponent<PlayerShip>().CurrentHealth += HealVal;
            // Clamps overflow, e.g. MaxHealth 100, health 95, HealVal 10 gives 105, set back to
            // 100.
            if (WaveManager.instance.Player.GetComponent<PlayerShip>().CurrentHealth > WaveManager.instance.Player.GetComponent<PlayerShip>().MaxHealth)
            {
                WaveManager.instance.Player.GetComponent<PlayerShip>().CurrentHealth = WaveManager.instance.Player.GetComponent<PlayerShip>().MaxHealth;
            }
            //Manage Particle Objects
            Particles.Add(ObjectManager.instance.RespawnObject(LifestealParticle, EnemyPosition, Quaternion.identity));
            // The particle just added is the last entry in the list.
            StartCoroutine(ParticleMovement(Particles[Particles.Count - 1]));
            currentheal++;
            ScreenFader.instance.ScreenFade(0.3f, ScreenFader.Direction.SingleFade, false, 0.1f, 0.9f, new Color32(20, 255, 50, 50));
        }
        else
        {
            // Reached on the first call after MaxHeals heals; this call gives no heal of its own.
            ObjectManager.instance.RespawnObject(FinalHeal, transform.position, transform.rotation);
            ScreenFader.instance.ScreenFade(1f, ScreenFader.Direction.SingleFade, false, 0.1f, 0.9f, new Color32(20, 255, 50, 100));
            KillObject();
        }
    }


    private IEnumerator ParticleMovement(GameObject SpawnParticle)
    {

        int Frames = 0;

        while (Frames < 40)
        {
            Vector3 MovementVector = WaveManager.instance.Player.transform.position - SpawnParticle.transform.position;

            // Each frame moves Frames/20 of the gap that remains; at frame 10 that is half of it,
            // at frame 20 the particle reaches the player.
            SpawnParticle.transform.position = SpawnParticle.transform.position + (((float)Frames / 20) * MovementVector);

            Frames++;
            yield return null;
        }
        ObjectManager.instance.RecycleObject(SpawnParticle, null, 0f, false);
        Particles.Remove(SpawnParticle);
    }

    public void KillObject()
    {
        //Stop and recycle particles
        PowerUpManager.instance.Lifesteals.Remove(this);
        // Particles that ParticleMovement recycled have left the list; only those still moving are
        // recycled here.
        foreach (GameObject Particle in Particles)
        {
            ObjectManager.instance.RecycleObject(Particle, null, 0f, false);
        }

        // Hands this power-up back to ObjectManager along with ParticleSystems.
        ObjectManager.instance.RecycleObject(gameObject, ParticleSystems, 5f, true);
    }

    #endregion
}
