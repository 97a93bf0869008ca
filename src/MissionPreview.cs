/*
 * Fills the mission preview panel for one chapter and mission from DataManager's chapter list, and
 * keeps the ship and power-up loadout shown there current. InitializePreview writes the texts and
 * locker states, refreshes the loadout and rebinds the three buttons. The start button's listener
 * captures the chapter and mission passed in, so the panel starts whichever mission was
 * initialized last. UpdatePlayerLoadout also runs on each enable, so a ship chosen while the panel
 * was inactive shows when it reappears. The static instance is found in the scene on first access
 * and cached.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MissionPreview : MonoBehaviour
{
    #region Singleton
    private static MissionPreview _instance;

    /// <summary>
    /// The first access searches the scene and caches the result. If no MissionPreview exists, null
    /// is returned and the search runs again on the next access, because _instance stays null.
    /// </summary>
    public static MissionPreview instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MissionPreview>();
            }
            return _instance;
        }
    }
    #endregion

    public Text MissionNumberElement;
    public Text MissionTitleElement;

    public Text MissionRewardElement;
    public Text BestScoreElement;

    public Text ExpertGoalValueElement;
    public Text ExpertGoalRewardElement;
    public GameObject ExpertGoalLockerElement;

    public Text FirstClearRewardElement;
    public GameObject FirstClearLockerElement;

    public Button StartMissionButton;

    [Serializable]
    public class SelectedPUInfo
    {
        public Image FirstIcon;
        public Text FirstLabel;
        public Image SecondIcon;
        public Text SecondLabel;

    }
    /// <summary>
    /// DevastationInfo shows GetSelectedPowerUp(0) and RestorationInfo shows GetSelectedPowerUp(1).
    /// </summary>
    public SelectedPUInfo DevastationInfo;
    public SelectedPUInfo RestorationInfo;

    public Button ShipDescButton;
    public Image ShipSprite;
    public Text ShipName;
    public Text ShipLevel;

    public Button ChangeShipButton;
    public UIDialog_ShipDesc RefUIShipDescDialog;
    public ShipSelector ShipSelectorComponent;

    void OnEnable()
    {
        UpdatePlayerLoadout();
    }

    /// <summary>
    /// chapter and mission are zero-based indices into ChapterList and Missions, and the header
    /// adds one to each: chapter 0, mission 2 shows "MISSION 1 - 3". An index out of range throws
    /// here, before any button is rebound.
    /// </summary>
    public void InitializePreview(int chapter, int mission)
    {
        MissionNumberElement.text = string.Format("MISSION {0} - {1}", chapter + 1, mission + 1);
        MissionTitleElement.text = DataManager.instance.ChapterList[chapter].Missions[mission].MissionTitle;

        MissionRewardElement.text = DataManager.instance.ChapterList[chapter].Missions[mission].ClearReward.ToString("n", IntFormatter.SpaceSeparator());
        BestScoreElement.text = DataManager.instance.ChapterList[chapter].Missions[mission].HighScore.ToString("n", IntFormatter.SpaceSeparator());

        ExpertGoalValueElement.text = DataManager.instance.ChapterList[chapter].Missions[mission].ExpertGoal.ToString("n", IntFormatter.SpaceSeparator());
        ExpertGoalRewardElement.text = DataManager.instance.ChapterList[chapter].Missions[mission].ExpertReward.ToString("n", IntFormatter.SpaceSeparator());
        // Both branches set the locker, because the same panel is reused for every mission and
        // would otherwise keep the previous mission's state. The locker is shown when the expert
        // goal has been reached.
        if (DataManager.instance.ChapterList[chapter].Missions[mission].IsExpertReached)
        {
            ExpertGoalLockerElement.SetActive(true);
        }
        else
        {
            ExpertGoalLockerElement.SetActive(false);
        }

        FirstClearRewardElement.text = DataManager.instance.ChapterList[chapter].Missions[mission].FirstClearReward.ToString("n", IntFormatter.SpaceSeparator());
        // Shown once the mission has been cleared, hidden otherwise, for the same reuse reason.
        if (DataManager.instance.ChapterList[chapter].Missions[mission].IsCleared)
        {
            FirstClearLockerElement.SetActive(true);
        }
        else
        {
            FirstClearLockerElement.SetActive(false);
        }

        // Load player loadout based on selected ship
        UpdatePlayerLoadout();

        // Hook UIShipDesc Dialog
        ShipDescButton.onClick.RemoveAllListeners();
        // Listeners are removed before adding, so repeated initialization doesn't stack handlers.
        // The lambda reads the selected ship when clicked, not when bound, so it shows a ship
        // changed later.
        ShipDescButton.onClick.AddListener(() => { ShowShipDescDialog(DataManager.instance.GetCurrentSelectedShipData()); });

        // Hook UIShipSelector Dialog
        ChangeShipButton.onClick.RemoveAllListeners();
        ChangeShipButton.onClick.AddListener(() => { ShowShipSelector(); });

        // Hook Start Button
        StartMissionButton.onClick.RemoveAllListeners();
        // chapter and mission are captured from this call, and the listener removal above leaves
        // only this mission's handler.
        StartMissionButton.onClick.AddListener(() => { StartMission(chapter, mission); });
    }

    public void UpdatePlayerLoadout()
    {
        // Read again on every call, so the panel follows the current ship selection instead of a
        // cached copy.
        var currentShip = DataManager.instance.GetCurrentSelectedShipData();
        ShipSprite.sprite = currentShip.GetShipSprite(); ;
        ShipName.text = currentShip.ShopName;
        ShipLevel.text = string.Format("LV.{0}", currentShip.CurrentLevel);
        ShowSelectedPU(DevastationInfo, DataManager.instance.GetSelectedPowerUp(0));
        ShowSelectedPU(RestorationInfo, DataManager.instance.GetSelectedPowerUp(1));
    }

    /// <summary>
    /// selected needs at least two entries; index 0 fills the first slot and index 1 the second. A
    /// shorter array throws IndexOutOfRangeException.
    /// </summary>
    private void ShowSelectedPU(SelectedPUInfo info, ItemData[] selected)
    {
        info.FirstIcon.sprite = selected[0].Icon;
        info.FirstLabel.text = selected[0].ShopName;
        info.SecondIcon.sprite = selected[1].Icon;
        info.SecondLabel.text = selected[1].ShopName;
    }

    /// <summary>
    /// The dialog is shown first and its content changed afterwards, with the ship passed in by the
    /// button listener.
    /// </summary>
    private void ShowShipDescDialog(ItemUpgradeableData ship)
    {
        MenuManager.instance.ShowCustomDialogBox(MenuManager.DialogID.UIShipDesc);
        RefUIShipDescDialog.ChangeContent(ship);
    }

    /// <summary>
    /// Public, so it can be called from outside as well as from the change-ship button. The
    /// selector is initialized right after its dialog is shown.
    /// </summary>
    public void ShowShipSelector()
    {
        MenuManager.instance.ShowCustomDialogBox(MenuManager.DialogID.UIShipSelector);
        ShipSelectorComponent.InitializeSelector();
    }

    /// <summary>
    /// The zero-based indices go to ChangeScene unchanged.
    /// </summary>
    private void StartMission(int chapter, int mission)
    {
        GameManager.instance.ChangeScene(chapter, mission);
    }
}
