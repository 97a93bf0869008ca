/*
 * Slows game time for a set span of real time while a power-up object is active. Only one slowdown
 * runs at a time: enabling a new one recycles the one registered in PowerUpManager. CoroutineUtil
 * waits on realtimeSinceStartup, so its wait ignores timeScale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class CoroutineUtil
{
    public static IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }
}

public class TimeSlower : MonoBehaviour
{
    public float EffectTime, TimeScale, TimeAffection, TimeRemaining;
    public GameObject[] Particles;

    private void OnEnable()
    {
        if(PowerUpManager.instance.ActiveTimeSlower != null)
        {
            ObjectManager.instance.RecycleObject(PowerUpManager.instance.ActiveTimeSlower, PowerUpManager.instance.ActiveTimeSlower.GetComponent<TimeSlower>().Particles, 5, false);
            PowerUpManager.instance.ActiveTimeSlower = null;
        }
        // Registered so the next enabled slower can replace this one.
        PowerUpManager.instance.ActiveTimeSlower = this.gameObject;
        StartCoroutine(TimeSlowerStart());
    }

    IEnumerator TimeSlowerStart()
    {
        TimeRemaining = EffectTime;

        //Effect Start
        PowerUpManager.instance.TimeAffection = TimeAffection;

        Time.timeScale = TimeScale;
        // The default 0.02 step times the scale. At scale 0.5 it becomes 0.01, keeping physics
        // steps per real second unchanged.
        Time.fixedDeltaTime = 0.02f * TimeScale;
        TimeManager.instance.CurrentTimescale = TimeScale;

        while (TimeRemaining > 0)
        {
            if (!TimeManager.instance.IsPaused)
            {
                // Dividing by timeScale turns scaled time back into real seconds. At 0.5, a 0.008
                // delta counts as 0.016. No time is counted while paused.
                TimeRemaining -= Time.deltaTime/Time.timeScale;
            }
            yield return null;
        }

        //Effect End
        Time.timeScale = 1;
        TimeManager.instance.CurrentTimescale = 1;
        Time.fixedDeltaTime = 0.02f;
        PowerUpManager.instance.ActiveTimeSlower = null;
        ObjectManager.instance.RecycleObject(this.gameObject, Particles, 2, false);
    }
}
