/*
 * Runs the pause menu shown during a mission or survival stage. Awake caches the current chapter
 * and mission and wires the menu buttons, and each enable refreshes the wave, score, best score
 * and expert goal. Main menu and restart both open a yes/no confirmation panel first, and Escape
 * closes that panel or otherwise calls the same TimeManager pause call as Continue. Volume and
 * music settings go to PlayerPrefs as they change and are saved when the window is disabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PauseWindow : MonoBehaviour
{
    [Serializable]
    public class UIReference
    {
        public Text WaveTitle;
        public Text WaveNumber;

        public Text CurrentScore;
        public Text PersonalBest;
        public Text ExpertGoal;
        public GameObject ExpertReachedLayer;

        public Button MainMenuButton;
        public Button RestartButton;
        public Button ContinueButton;

        public CanvasGroup ConfirmationGroup;
        public Text ConfirmationQuestion;
        public Button YesButton;
        public Button NoButton;

        public Slider VolumeSlider;
        public Toggle MusicToggle;
    }

    public UIReference UIReferences;

    int chapter;
    int mission;

    bool inConfirmation;

    #region Core

    void Awake ()
    {
        // Read once here, so the display and the restart target use the chapter and mission active
        // when the window woke.
        chapter = GameManager.instance.currentChapter;
        mission = GameManager.instance.currentMission;

        UIReferences.MainMenuButton.onClick.AddListener (() => 
        {
            ShowConfirmation (0);
            DataManager.instance.SavePrefs();
        });

        UIReferences.RestartButton.onClick.AddListener (() =>           
        {
            ShowConfirmation (1);
            DataManager.instance.SavePrefs();
        });

        UIReferences.ContinueButton.onClick.AddListener(() =>
       {
           // Same call Escape makes when no confirmation is open.
           TimeManager.instance.PauseGame();
           DataManager.instance.SavePrefs();
           InputManager.instance.GetFixedJoystickBounds();
       });
    }

    void OnEnable ()
    {
        UpdateDisplay();
    }

    void OnDisable ()
    {
        // Writes the volume and music values set while paused to disk.
        PlayerPrefs.Save();
    }

    public void SetSoundVolume (float volume)
    {
        // Stored under the same key UpdateDisplay reads, with 1 as the default.
        PlayerPrefs.SetFloat ("GlobalVolume", volume);
        AudioListener.volume = volume;
    }

    public void MusicToggle (bool value)
    {
        // Stored as 1 or 0; UpdateDisplay treats a missing key as on.
        PlayerPrefs.SetInt ("IsMusicOn", (value) ? 1 : 0);
        Camera.main.GetComponent<AudioSource>().enabled = value;
    }
    void UpdateDisplay()
    {
        UIReferences.VolumeSlider.value = PlayerPrefs.GetFloat("GlobalVolume", 1f);
        UIReferences.MusicToggle.isOn = (PlayerPrefs.GetInt("IsMusicOn", 1) == 1) ? true : false;

        // A chapter above -1 means a campaign mission, e.g. chapter 0 mission 2 shows "1 - 3 ::
        // title"; otherwise mission indexes the survival stage list.
        UIReferences.WaveTitle.text = (chapter > -1) ? string.Format ("{0} - {1} :: {2}", chapter + 1, mission + 1, DataManager.instance.ChapterList[chapter].Missions[mission].MissionTitle) 
                                                     : string.Format ("SURVIVAL STAGE - {0}", DataManager.instance.SurvivalStageList[mission].Name);
        UIReferences.WaveNumber.text = string.Format ("WAVE {0}", WaveManager.instance.CurrentWave);
        UIReferences.CurrentScore.text = ScoreManager.instance.Score.ToString("n", IntFormatter.SpaceSeparator());
        UIReferences.PersonalBest.text = (chapter > -1) ? DataManager.instance.ActiveSaveData.SavedChapters[chapter].SavedMissions[mission].HighScore.ToString("n", IntFormatter.SpaceSeparator()) 
                                                        : DataManager.instance.ActiveSaveData.SavedSurvivalData[mission].HighScore.ToString("n", IntFormatter.SpaceSeparator());

        // Survival stages have no expert goal, so they show NONE.
        if (chapter > -1)
        {
            if (DataManager.instance.ChapterList[chapter].Missions[mission].IsExpertReached)
            {
                UIReferences.ExpertReachedLayer.SetActive(true);
            }
            else
            {
                UIReferences.ExpertGoal.text = DataManager.instance.ChapterList[chapter].Missions[mission].ExpertGoal.ToString("n", IntFormatter.SpaceSeparator());
            }
        }
        else
        {
            UIReferences.ExpertGoal.text = "NONE";
        }
    }


    void Update()
    {
        // Escape backs out of the confirmation panel first, and only calls PauseGame when no panel
        // is open.
        if (Input.GetKeyDown (KeyCode.Escape))
        {
            if (inConfirmation)
            {
                CloseConfirmation();
            }
            else
            {
                TimeManager.instance.PauseGame();
            }
        }
    }



    #endregion

    #region Confirmation

    void ShowConfirmation (int index)
    {
        inConfirmation = true;

        if (index == 0)
        {
            UIReferences.ConfirmationQuestion.text = "YOUR CURRENT PROGRESS WILL BE LOST\nARE YOU SURE RETURNING TO THE MAIN MENU?";
        }
        else
        {
            UIReferences.ConfirmationQuestion.text = "YOUR CURRENT PROGRESS WILL BE LOST\nARE YOU SURE RESTARTING THIS LEVEL?";
        }

        // Listeners are cleared so Yes acts only on the index from this call, not also on an
        // earlier one.
        UIReferences.YesButton.onClick.RemoveAllListeners();
        UIReferences.NoButton.onClick.RemoveAllListeners();

        UIReferences.YesButton.onClick.AddListener (() => 
        {
            if (index == 0)
            {
                GameManager.instance.GoToMenu ("PlayLayer", "MissionSelect", true);
            }
            else
            {
                GameManager.instance.ChangeScene (chapter, mission);
            }
        });

        UIReferences.NoButton.onClick.AddListener (() => 
        {
            CloseConfirmation();
        });

        UIReferences.ConfirmationGroup.gameObject.SetActive (true);
        // SetUpdate(true) makes the fade run on unscaled time, so it plays regardless of
        // Time.timeScale.
        UIReferences.ConfirmationGroup.DOFade (1f, 0.25f).SetUpdate (true);
    }

    void CloseConfirmation ()
    {
        inConfirmation = false;

        // The flag drops at once, but the panel stays active until the fade ends.
        UIReferences.ConfirmationGroup.DOFade (0f, 0.25f).SetUpdate (true).OnComplete (() => 
        {
            UIReferences.ConfirmationGroup.gameObject.SetActive (false);
        });
    }

    #endregion
}
