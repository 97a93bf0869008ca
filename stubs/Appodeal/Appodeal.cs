// Stand-in for the Appodeal ad SDK (AppodealAds.Unity.Api): no ad is ever loaded, so nothing is shown,
// unless a test's own call marks an ad type loaded. No ad network is contacted.
using System.Collections.Generic;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;       // EndGameWindow passes this value as its own constant
        public const int REWARDED_VIDEO = 128;

        private static readonly HashSet<int> loaded = new HashSet<int>();

        static Appodeal()
        {
            Engine.OnReset += loaded.Clear;
        }

        // Test hook: marks an ad type loaded (or not).
        public static void SetLoaded(int adType, bool isLoaded)
        {
            if (isLoaded) loaded.Add(adType);
            else loaded.Remove(adType);
        }

        public static bool isLoaded(int adType)
        {
            return loaded.Contains(adType);
        }

        // Shows a loaded ad (it is used up: nothing is loaded again by itself); false when none is loaded.
        public static bool show(int adType)
        {
            return loaded.Remove(adType);
        }
    }
}
