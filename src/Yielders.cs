using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Caches one WaitForSeconds per duration, so coroutines don't allocate a new one on every wait.
/// The waits run on scaled time.
/// </summary>
public static class Yielders
{
    private static Dictionary<float, WaitForSeconds> timeInterval = new Dictionary<float, WaitForSeconds>();

    public static WaitForSeconds Get(float seconds)
    {
        WaitForSeconds wait;
        if (!timeInterval.TryGetValue(seconds, out wait))
        {
            wait = new WaitForSeconds(seconds);
            timeInterval.Add(seconds, wait);
        }
        return wait;
    }
}
