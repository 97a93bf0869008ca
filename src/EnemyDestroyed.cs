using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the staged explosion sequence and then reports back to Enemy.
/// </summary>
public class EnemyDestroyed : MonoBehaviour
{
    public GameObject Explosion;
    public GameObject ExplosionMini;
    public int ExplosionSize = 1; //How many ExplosionMini this enemy has
    public float ExplosionDelay; //How long between ExplosionMini occurance
    public GameObject[] Trails; //All trails that should be detached from this prefab on destroyed
    Enemy MainComponent;

    public void Init(Enemy Main)
    {
        MainComponent = Main;
    }

    /// <summary>
    /// Restarting by name prevents two explosion sequences overlapping if destruction is triggered
    /// again.
    /// </summary>
    public void DestroyedOnPreDestroy()
    {
        //Stop last animation
        StopCoroutine("PreDestroy");

        StartCoroutine("PreDestroy");
    }

    IEnumerator PreDestroy()
    {
        //firing explosion mini on PreDestroy
        for (int i = 0; i < ExplosionSize; i++)
        {
            if (ExplosionMini)
            {
                //Generate random point within explosionsize
                Vector2 RandomPoint = new Vector2(transform.position.x + UnityEngine.Random.Range(-ExplosionSize / 2f, ExplosionSize / 2f),
                    transform.position.y + UnityEngine.Random.Range(-ExplosionSize / 2f, ExplosionSize / 2f));
                ObjectManager.instance.RespawnObject(ExplosionMini, RandomPoint, transform.rotation);
                // Each gap varies by ±30%, e.g. delay 0.1 gives 0.07 to 0.13 seconds.
                yield return Yielders.Get(ExplosionDelay + Random.Range(ExplosionDelay * -0.3f, ExplosionDelay * 0.3f));
            }
        }

        //Add explosion after all explosion minis are fired
        if (Explosion)
            ObjectManager.instance.RespawnObject(Explosion, transform.position, transform.rotation);

        // Waits one frame after the final explosion spawns before PreDestroyFinish.
        yield return null;

        MainComponent.PreDestroyFinish();
    }
}
