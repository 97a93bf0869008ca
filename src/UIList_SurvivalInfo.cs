/*
 * Fills one survival-mode chapter entry with the chapter image and a 1-based chapter number. When
 * the save holds survival data at that chapter's index, it also shows the best wave and high
 * score. Chapters past the end of SavedSurvivalData show "N/A" and the locker overlay, and get no
 * launch action.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIList_SurvivalInfo : MonoBehaviour 
{
	public Image	UIChapterImage;
	public Text		UIChapterNumber;
	public Text 	UIHighestWave;
	public Text 	UIHighestScore;
	public Button	UILaunchButton;
	public GameObject UILocker;
	
	public void Initialize(int chapterIndex)
	{
		this.UIChapterImage.sprite	= DataManager.instance.ChapterList[chapterIndex].ChapterImage;
		this.UIChapterNumber.text	= $"CHAPTER {chapterIndex+1}";
		this.UIHighestWave.text		= DataManager.instance.ActiveSaveData.SavedSurvivalData.Count > chapterIndex ? 
			DataManager.instance.ActiveSaveData.SavedSurvivalData[chapterIndex].LastWave.ToString("n", IntFormatter.SpaceSeparator()) 
			: "N/A";
		this.UIHighestScore.text	= DataManager.instance.ActiveSaveData.SavedSurvivalData.Count > chapterIndex ? 
			DataManager.instance.ActiveSaveData.SavedSurvivalData[chapterIndex].HighScore.ToString("n", IntFormatter.SpaceSeparator())
			: "N/A";
		this.UILocker.SetActive(DataManager.instance.ActiveSaveData.SavedSurvivalData.Count > chapterIndex ?  false : true);
        // Having a saved entry at chapterIndex counts as unlocked; clicking launches with -1 and
        // the chapter index.
        if(DataManager.instance.ActiveSaveData.SavedSurvivalData.Count > chapterIndex)
		{
			// The listener is added, not replaced, so each call to Initialize on the same entry
			// adds another launch handler.
			this.UILaunchButton.onClick.AddListener(() =>
			{
				GameManager.instance.ChangeScene(-1, chapterIndex);
			});
		}
	}
}
