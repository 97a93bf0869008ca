/*
 * Offers Solarites for a rewarded video. The button's handler shows an Appodeal rewarded video,
 * adds FreeSolariteValue to the save in the same handler and refreshes the UI. UpdateUI enables
 * the button and sets its text based on whether a rewarded video is loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDialog_FreeSolariteDialog : MonoBehaviour {

	public Button RefUIDoAgain;
	public Text RefUIDoAgainText;

    void Awake()
    {
		RefUIDoAgain.onClick.AddListener(()=>{
            AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);

            DataManager.instance.ActiveSaveData.Solarites += GameManager.instance.FreeSolariteValue;

            UpdateUI();
		});
    }

    void OnEnable()
    {
        UpdateUI();
    }

    private void UpdateUI() {
        // Checked on enable and after every click, so the button reflects the current ad
        // availability.
        if (AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO))
        {
            RefUIDoAgain.enabled = true;
			RefUIDoAgainText.text = "ANOTHER ONE FOR FREE SOLARITES?";
		}
        else
        {
            RefUIDoAgain.enabled = false;
			RefUIDoAgainText.text = "UNAVAILABLE! Check back later!";
        }
    }
}
