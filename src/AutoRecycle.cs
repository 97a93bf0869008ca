/*
 * Returns its GameObject to ObjectManager after a fixed Delay following each enable, passing along
 * its particle objects and their delay.
 */
using System.Collections;
using UnityEngine;

public class AutoRecycle : MonoBehaviour
{
    public float Delay;
    public GameObject[] ParticleSystems;
    public float ParticleSystemDelay;

    private void OnEnable()
    {
        // A Delay of zero or less turns off automatic recycling.
        if (Delay > 0)
        {
            StartCoroutine(DelayedRecycler());
        }
    }

    IEnumerator DelayedRecycler()
    {
        yield return Yielders.Get(Delay);
        ObjectManager.instance.RecycleObject(this.gameObject, ParticleSystems, ParticleSystemDelay, false);
    }
}
