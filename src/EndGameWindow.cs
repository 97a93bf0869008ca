/*
 * Builds and plays the end-of-mission results window. ShowWindow first fills every text field from
 * an EndGameData through UpdateUIValues, then starts the WindowAnimation coroutine. That coroutine
 * hides the reward rows, reveals them one by one with screen flashes, and counts the currency
 * display up to the saved total. It then plays any earned banners in sequence through
 * BannerFlashAnim. Ads run after the banners, and the Shop and Continue buttons are enabled only
 * once the whole sequence has finished.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Attached to the End Game Window Prefab
/// </summary>
public class EndGameWindow : MonoBehaviour {

	/// <summary>
	/// Inspector-assigned references; the CanvasGroups here are the elements whose alpha
	/// WindowAnimation hides and then fades in.
	/// </summary>
	[System.Serializable]
	public class UIReference
	{
		public Text HeaderTitle;
		public Text HeaderMissionTitle;
		public Text HeaderMissionNumber;

		public Text ScoreCurrentScore;
		public Text ScoreHighestScore;

		public Text ExpertGoalValue;
		public CanvasGroup ExpertGoalGroup;
		public CanvasGroup ExpertGoalAchievedLayer;

		public CanvasGroup RewardsClearGroup;
		public Text RewardsClearValue;
		public CanvasGroup RewardsScoreGroup;
		public Text RewardsScoreValue;
		public CanvasGroup RewardsFirstClearGroup;
		public Text RewardsFirstClearValue;
		public CanvasGroup RewardsExpertClearGroup;
		public Text RewardsExpertClearValue;
		public CanvasGroup RewardsTotalGroup;
		public Text RewardsTotalValue;

		public CanvasGroup SolaritesCounter;
		public Text SolaritesCounterValue;

		public Button ShopButton;
		public Button ContinueButton;
		public Button FreeSolariteButton;
		public CanvasGroup NavigationGroup;

		public Image Emblem;

		public Image Dimmer;

		public CanvasGroup FirstClearBanner;
		public CanvasGroup NewHighScoreBanner;
		public CanvasGroup ExpertClearBanner;
		public CanvasGroup EndlessUnlockBanner;
	}

	private const int InterstitialAdType = 1;

	public UIReference UIReferences;
	public Sprite VictoryEmblem;
	public Sprite ExpertEmblem;
	public AudioClip FlashSound;

	/// <summary>
	/// Cached in Awake because WindowAnimation resets and tweens the window's own scale and alpha
	/// on every show.
	/// </summary>
	private RectTransform rectCache;
	private CanvasGroup groupCache;

	/// <summary>
	/// Button listeners are added once here rather than in ShowWindow, so showing the window
	/// repeatedly does not stack duplicate navigation handlers.
	/// </summary>
	private void Awake()
	{
		rectCache = GetComponent<RectTransform>();
		groupCache = GetComponent<CanvasGroup>();

		UIReferences.ShopButton.onClick.AddListener(delegate{
			GameManager.instance.GoToMenu("StoreLayer", string.Empty, true);
		});

		UIReferences.ContinueButton.onClick.AddListener(delegate{
			GameManager.instance.GoToMenu("PlayLayer", "MissionSelect", true);
		});
	}

	/// <summary>
	/// Text is filled before the coroutine starts so every value is already correct when its group
	/// fades in.
	/// </summary>
	public void ShowWindow(EndGameData data)
	{
		UpdateUIValues(data);
		StartCoroutine(WindowAnimation(data));
	}

	public void UpdateUIValues(EndGameData data)
	{
		// A ChapterIndex above -1 means a chapter mission and picks its title from ChapterList;
		// otherwise the mission index selects an entry in SurvivalStageList and the header shows
		// the last wave reached.
		UIReferences.HeaderTitle.text = (data.ChapterIndex > -1) ? (data.IsWinning ? "MISSION SUCCESS" : "MISSION FAILED") : string.Format("SURVIVED UP TO WAVE {0}", data.LastWave);
		UIReferences.HeaderMissionTitle.text = (data.ChapterIndex > -1) ? DataManager.instance.ChapterList[data.ChapterIndex].Missions[data.MissionIndex].MissionTitle : DataManager.instance.SurvivalStageList[data.MissionIndex].Name;
		// Shown as one-based numbers, e.g. ChapterIndex 0 and MissionIndex 2 give "1 - 3", while a
		// survival stage at index 2 gives "- 3 -".
		UIReferences.HeaderMissionNumber.text = (data.ChapterIndex > -1) ? string.Format("{0} - {1}", data.ChapterIndex + 1, (data.MissionIndex + 1)) : string.Format("- {0} -", data.MissionIndex + 1);

		UIReferences.ScoreCurrentScore.text = data.Score.ToString("n", IntFormatter.SpaceSeparator());

		// Shows the best score seen so far, e.g. HighScore 5000 with a winning Score of 6000 shows
		// 6000, a loss shows 5000; with no stored high score a win shows the current score and a
		// loss shows "-".
		if (data.HighScore > 0)
		{
			if (data.IsWinning && data.Score > data.HighScore)
			{
				UIReferences.ScoreHighestScore.text = data.Score.ToString("n", IntFormatter.SpaceSeparator());
			}
			else
			{
				UIReferences.ScoreHighestScore.text = data.HighScore.ToString("n", IntFormatter.SpaceSeparator());
			}
		}
		else if (data.IsWinning)
		{
			UIReferences.ScoreHighestScore.text = data.Score.ToString("n", IntFormatter.SpaceSeparator());
		}
		else
		{
			UIReferences.ScoreHighestScore.text = "-";
		}

		UIReferences.ExpertGoalValue.text = data.ExpertGoal.ToString("n", IntFormatter.SpaceSeparator());


		UIReferences.RewardsClearValue.text = data.RewardClear.ToString("n", IntFormatter.SpaceSeparator());
		UIReferences.RewardsScoreValue.text = data.RewardScore.ToString("n", IntFormatter.SpaceSeparator());
		UIReferences.RewardsFirstClearValue.text = data.RewardFirstClear.ToString("n", IntFormatter.SpaceSeparator());
		UIReferences.RewardsExpertClearValue.text = data.RewardExpert.ToString("n", IntFormatter.SpaceSeparator());
		UIReferences.RewardsTotalValue.text = data.RewardTotal.ToString("n", IntFormatter.SpaceSeparator());

		UIReferences.SolaritesCounterValue.text = data.BeforeSolarite.ToString("n", IntFormatter.SpaceSeparator());
	}

	/// <summary>
	/// Runs as a coroutine so each reveal step can wait for the previous tween; the buttons stay
	/// non-interactable until the final lines.
	/// </summary>
	public IEnumerator WindowAnimation(EndGameData data)
	{
		groupCache.alpha = 0f;
		rectCache.localScale = Vector3.one * 0.75f;

		UIReferences.RewardsExpertClearGroup.alpha = 0;

		// Uses GameManager's current chapter, not data.ChapterIndex, so the expert goal is visible
		// only in chapter play.
		UIReferences.ExpertGoalGroup.alpha = (GameManager.instance.currentChapter > -1) ? 1 : 0;
		UIReferences.ExpertGoalAchievedLayer.alpha = 0;

		UIReferences.RewardsClearGroup.alpha = 0;
		UIReferences.RewardsScoreGroup.alpha = 0;
		UIReferences.RewardsFirstClearGroup.alpha = 0;
		UIReferences.RewardsExpertClearGroup.alpha = 0;
		UIReferences.RewardsTotalGroup.alpha = 0;

		// The emblem appears only when there is a stored high score or a first-clear reward, and
		// it switches to the expert sprite when the expert goal was reached.
		UIReferences.Emblem.sprite = (data.HighScore > 0 || data.RewardFirstClear > 0) ? (data.IsExpertReached ? ExpertEmblem : VictoryEmblem) : null;

		if (data.HighScore > 0 || data.RewardFirstClear > 0)
		{
			UIReferences.Emblem.gameObject.SetActive(true);
		}
		else
		{
			UIReferences.Emblem.gameObject.SetActive(false);
		}

		UIReferences.SolaritesCounter.alpha = 0;

		UIReferences.ShopButton.interactable = false;
		UIReferences.ContinueButton.interactable = false;

		groupCache.DOFade(1f, 0.6f).SetEase(Ease.OutCubic);
		rectCache.DOScale(1f, 0.6f).SetEase(Ease.OutElastic);

		// Waits slightly longer than the 0.6 s open tween so the rows start after the window has
		// settled.
		yield return Yielders.Get(0.7f);

		// Each row starts a 0.5 s fade and, 0.15 s later, a short tinted screen flash, so the rows
		// overlap into a staggered cascade.
		UIReferences.RewardsClearGroup.DOFade(1f, 0.5f);
		yield return Yielders.Get(0.15f);
			ScreenFader.instance.ScreenFade(0.15f, 0, true, 0f, 1f, new Color32(241, 198, 15, 50));

		UIReferences.RewardsScoreGroup.DOFade(1f, 0.5f);
		yield return Yielders.Get(0.15f);
			ScreenFader.instance.ScreenFade(0.15f, 0, true, 0f, 1f, new Color32(241, 198, 15, 50));

		// The first-clear and expert rows are revealed only when they carry a reward; otherwise
		// they stay at alpha 0.
		if (data.RewardFirstClear > 0)
		{
			UIReferences.RewardsFirstClearGroup.DOFade(1f, 0.5f);
			yield return Yielders.Get(0.15f);
				ScreenFader.instance.ScreenFade(0.15f, 0, true, 0f, 1f, new Color32(241, 198, 15, 50));
		}


		if (data.RewardExpert > 0)
		{
			UIReferences.RewardsExpertClearGroup.DOFade(1f, 0.5f);
			yield return Yielders.Get(0.15f);
				ScreenFader.instance.ScreenFade(0.15f, 0, true, 0f, 1f, new Color32(241, 198, 15, 50));
		}

		UIReferences.RewardsTotalGroup.DOFade(1f, 0.5f);
		yield return Yielders.Get(0.15f);
			ScreenFader.instance.ScreenFade(0.15f, 0, true, 0f, 1f, new Color32(241, 198, 15, 50));

		UIReferences.SolaritesCounter.DOFade(1, 0.3f);
		yield return Yielders.Get(0.15f);
			ScreenFader.instance.ScreenFade(0.15f, 0, true, 0f, 1f, new Color32(241, 198, 15, 50));

		// Counts up 73 per frame and clamps to the saved total, e.g. from 100 to 250 it shows 173,
		// 246, then 250 over three frames; if the start is already at or above the total, no
		// frames run.
		int currentValue = data.BeforeSolarite;

		while (currentValue < DataManager.instance.ActiveSaveData.Solarites)
		{
			currentValue += 73;
			if (currentValue >= DataManager.instance.ActiveSaveData.Solarites)
			{
				currentValue = DataManager.instance.ActiveSaveData.Solarites;
			}
			UIReferences.SolaritesCounterValue.text = currentValue.ToString("n", IntFormatter.SpaceSeparator());
			yield return null;
		}
		ScreenFader.instance.ScreenFade(0.5f, 0, true, 0f, 1f, new Color32(241, 198, 15, 100));

		// Each banner is awaited with yield return StartCoroutine, so the banners play strictly
		// one after another, never at once.
		if (data.RewardFirstClear > 0)
		{
			yield return StartCoroutine(BannerFlashAnim(UIReferences.FirstClearBanner, Color.cyan));
		}

		if (data.IsNewHighScore)
		{
			yield return StartCoroutine(BannerFlashAnim(UIReferences.NewHighScoreBanner, Color.cyan));
		}

		if (data.IsExpertReached)
		{
			if (data.RewardExpert > 0)
			{
				yield return StartCoroutine(BannerFlashAnim(UIReferences.ExpertClearBanner, Color.red));
			}

			UIReferences.ExpertGoalAchievedLayer.DOFade(1, 0.3f);
			yield return Yielders.Get(0.3f);
		}
		// A first clear of the mission at index 9 also shows the endless-unlock banner.
		if (data.RewardFirstClear > 0 && data.MissionIndex == 9)
		{
			yield return StartCoroutine(BannerFlashAnim(UIReferences.EndlessUnlockBanner, Color.white));
		}

		// The interstitial is skipped when the save records PurchasedAds.
		if (!DataManager.instance.ActiveSaveData.PurchasedAds)
		{
			AppodealAds.Unity.Api.Appodeal.show(InterstitialAdType);
		}

		// The free-currency button is offered only when Appodeal reports a rewarded video as
		// loaded; the click adds 500 to the save, updates the counter from the counted-up value,
		// saves, and hides the button.
		if (AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO))
		{
			UIReferences.FreeSolariteButton.gameObject.SetActive(true);
			UIReferences.FreeSolariteButton.onClick.AddListener(delegate{
				AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
				DataManager.instance.ActiveSaveData.Solarites += 500;
				UIReferences.SolaritesCounterValue.text = (currentValue + 500).ToString("n", IntFormatter.SpaceSeparator());
				DataManager.instance.SaveData();

				UIReferences.FreeSolariteButton.gameObject.SetActive(false);
			});
		}
		

		// Navigation is enabled only here, after every banner and ad call, so the player cannot
		// leave mid-sequence.
		UIReferences.ContinueButton.interactable = true;
		UIReferences.ShopButton.interactable = true;
	}

	/// <summary>
	/// Dims the background, fades the banner in, then plays the flash sound at the main camera with
	/// a screen flash in the given colour. It holds the banner for 0.7 s and fades both the banner
	/// and the dimmer out over 0.2 s.
	/// </summary>
	private IEnumerator BannerFlashAnim(CanvasGroup banner, Color32 color)
	{
		UIReferences.Dimmer.DOFade(0.75f, 0.15f);

		banner.gameObject.SetActive(true);

		banner.DOFade(1f, 0.15f);
		yield return Yielders.Get(0.1f);

		AudioSource.PlayClipAtPoint(FlashSound, Camera.main.transform.position);
		ScreenFader.instance.ScreenFade(0.4f, 0, true, 0f, 1f, color);
	
		yield return Yielders.Get(0.7f);

		banner.DOFade(0f, 0.2f);
		UIReferences.Dimmer.DOFade(0f, 0.2f);
		yield return Yielders.Get(0.2f);

		// Deactivated only after the 0.2 s wait so the fade-out is visible; the banner is also
		// reactivated at the start of each call.
		banner.gameObject.SetActive(false);
	}
}
