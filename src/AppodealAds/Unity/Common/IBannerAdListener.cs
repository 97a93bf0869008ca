/*
 * Four parameterless callbacks report banner load, load failure, display and click.
 */
using UnityEngine.UI;
using UnityEngine;

namespace AppodealAds.Unity.Common
{
	public interface IBannerAdListener{
		void onBannerLoaded ();
		void onBannerFailedToLoad ();
		void onBannerShown ();
		void onBannerClicked ();
	}
}
