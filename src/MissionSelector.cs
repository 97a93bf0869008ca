/*
 * Builds the chapter and mission selection screen: one tappable box per chapter in DataManager's
 * chapter list and, per chapter, a container of mission boxes. Each box is made by writing that
 * chapter's or mission's data into the prefab's child elements and then instantiating the prefab,
 * so the prefab keeps the last values written. Awake resolves those child elements and picks the
 * last unlocked chapter. Start creates all boxes and selects it. SelectChapterTab cross-fades the
 * containers, dims the unselected chapter images and scrolls to the last unlocked mission. Tapping
 * an unlocked mission switches to the preview sublayer and fills the MissionPreview.
 */
using System;
using System.Collections;
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class MissionSelector : MonoBehaviour
{
    /// <summary>
    /// Except ObjectPrefab, any inspector values in these fields are overwritten in Awake with
    /// children found in ObjectPrefab by name.
    /// </summary>
    [Serializable]
    public class ChapterBoxPrefabElements
    {
        public GameObject ObjectPrefab;
        public Image BackgroundElement;
        public Text ChapterNumberElement;
        public Text ChapterNameElement;
        public GameObject LockerLayer;
        public Button ButtonElement;
    }

    /// <summary>
    /// The same for mission boxes. RewardIcon, RewardCounter and RewardLabel are written only for
    /// unlocked missions.
    /// </summary>
    [Serializable]
    public class MissionBoxPrefabElements
    {
        public GameObject ObjectPrefab;
        public Text MissionNumberElement;
        public Text MissionNameElement;
        public Text Highscore;
        public Text RewardLabel;
        public Text RewardCounter;
        public Image RewardIcon;
        public GameObject LockerLayer;
        public Button ButtonElement;
    }

    [Header("Prefab")]
    public ChapterBoxPrefabElements ChapterBoxPrefab;
    public MissionBoxPrefabElements MissionBoxPrefab;

    [Header("Settings")]
    public float MissionBoxHeight;
    /// <summary>
    /// The gap added between chapter boxes, which are laid out 150 units tall.
    /// </summary>
    public float ChapterBoxDistance;
    public float MissionBoxDistance;

    /// <summary>
    /// Reward icons chosen per mission: FirstClearIcon for unlocked but uncleared missions,
    /// ClearedIcon for cleared ones, ExpertIcon once the expert goal is reached.
    /// </summary>
    public Sprite FirstClearIcon;
    public Sprite ClearedIcon;
    public Sprite ExpertIcon;

    public MissionPreview PreviewComponent;

    /// <summary>
    /// chapters, missions and missionContainers are indexed like ChapterList and each chapter's
    /// Missions.
    /// </summary>
    private GameObject[] chapters;
    private GameObject[][] missions;
    private CanvasGroup[] missionContainers;
    private int currentChapterIndex;

    private ScrollRect missionsScrollRect;
    private Scrollbar missionsScrollBar;


    void Awake()
    {
        missionsScrollRect = transform.Find("MissionsList").GetComponent<ScrollRect>();
        missionsScrollBar = transform.Find("MissionsScrollbar").GetComponent<Scrollbar>();

        // Initialze elements for new spawned prefabs
        ChapterBoxPrefab.BackgroundElement = ChapterBoxPrefab.ObjectPrefab.transform.Find("Background").GetComponent<Image>();
        // These must be resolved before Start, because CreateChapterBoxes and CreateMissionBoxes
        // write through them into the prefabs.
        ChapterBoxPrefab.ChapterNumberElement = ChapterBoxPrefab.ObjectPrefab.transform.Find("ChapterHeader/ChapterNumber").GetComponent<Text>();
        ChapterBoxPrefab.ChapterNameElement = ChapterBoxPrefab.ObjectPrefab.transform.Find("ChapterHeader/Title").GetComponent<Text>();
        ChapterBoxPrefab.LockerLayer = ChapterBoxPrefab.ObjectPrefab.transform.Find("LockedLayer").gameObject;
        ChapterBoxPrefab.ButtonElement = ChapterBoxPrefab.ObjectPrefab.GetComponent<Button>();

        MissionBoxPrefab.MissionNumberElement = MissionBoxPrefab.ObjectPrefab.transform.Find("MissionNumber").GetComponent<Text>();
        MissionBoxPrefab.MissionNameElement = MissionBoxPrefab.ObjectPrefab.transform.Find("MissionName").GetComponent<Text>();
        MissionBoxPrefab.Highscore = MissionBoxPrefab.ObjectPrefab.transform.Find("HighScore/Value").GetComponent<Text>();
        MissionBoxPrefab.RewardLabel = MissionBoxPrefab.ObjectPrefab.transform.Find("SolariteReward/RewardBG/Text").GetComponent<Text>();
        MissionBoxPrefab.RewardCounter = MissionBoxPrefab.ObjectPrefab.transform.Find("SolariteReward/Value").GetComponent<Text>();
        MissionBoxPrefab.RewardIcon = MissionBoxPrefab.ObjectPrefab.transform.Find("AdditionalInfo/Icon").GetComponent<Image>();
        MissionBoxPrefab.LockerLayer = MissionBoxPrefab.ObjectPrefab.transform.Find("LockedLayer").gameObject;
        MissionBoxPrefab.ButtonElement = MissionBoxPrefab.ObjectPrefab.GetComponent<Button>();

        // Set currentChapterIndex to last unlocked chapter
        for (int i = 0; i < DataManager.instance.ChapterList.Length; i++)
        {
            // Stops at the first locked chapter and selects the one before it. If every chapter is
            // unlocked the last one is selected. If the first chapter is locked it becomes -1.
            if (!DataManager.instance.ChapterList[i].IsUnlocked)
            {
                // For chapters unlocked, unlocked, locked, the loop returns at i = 2 with index 1
                // and skips the assignment below.
                currentChapterIndex = i - 1;
                return;
            }
        }
        // Reached only when no chapter is locked.
        currentChapterIndex = DataManager.instance.ChapterList.Length - 1;
    }

    void Start()
    {
        // Chapter boxes come first because CreateMissionBoxes sizes its arrays from
        // chapters.Length, and all containers must exist before a chapter is selected.
        CreateChapterBoxes();
        CreateMissionBoxes();
        SelectChapterTab(currentChapterIndex);

    }

    /// <summary>
    /// The previous index is kept for the fade-out before the new one is stored. The coroutine runs
    /// up to its first wait at once, so the new container is already active when the selection tint
    /// and scroll are applied.
    /// </summary>
    public void SelectChapterTab(int index)
    {
        int lastIndex = currentChapterIndex;
        currentChapterIndex = index;

        // The coroutine reads currentChapterIndex again after each wait, so if another chapter is
        // tapped during a fade it finishes on the newer chapter.
        StartCoroutine(UpdateMissionContainer(lastIndex));
        UpdateChapterSelection();
        MoveToLastMission();
    }

    public void OnMissionTapped(int chapter, int mission)
    {
        // The sublayer is changed first, and the preview is filled only if it is active and
        // enabled after the change.
        MenuManager.instance.SublayerChange("MissionPreview");

        // Init Mission Preview Component
        if (PreviewComponent.isActiveAndEnabled)
        {
            PreviewComponent.InitializePreview(chapter, mission);
        }
    }

    private void MoveToLastMission()
    {
        // The last mission when every mission is unlocked.
        int index = DataManager.instance.ChapterList[currentChapterIndex].Missions.Length - 1;
        for (int i = 0; i < DataManager.instance.ChapterList[currentChapterIndex].Missions.Length; i++)
        {
            if (!DataManager.instance.ChapterList[currentChapterIndex].Missions[i].IsUnlocked)
            {
                index = i - 1;
                break;
            }
        }

        // For example, with box height 100, gap 10 and index 5: 500 + 40 - 250 = 290, so the list's
        // top moves 290 units up from where it was made (offsetMax 0), however often the chapter is
        // selected. Any result of 0 or less leaves it as it is.
        var difference = index * (MissionBoxHeight) + (((index - 1) * MissionBoxDistance));
        difference -= 250;
        if (difference > 0)
        {
            // The current chapter's own container, which UpdateMissionContainer also makes the
            // scroll content.
            RectTransform container = missionContainers[currentChapterIndex].GetComponent<RectTransform>();
            container.anchoredPosition += new Vector2(0f, difference - container.offsetMax.y);
        }
    }

    /// <summary>
    /// Each chapter's Background image is tweened over 0.5 s: to white for the selected chapter and
    /// to dark grey for the others. The image is found by child name on every call.
    /// </summary>
    private void UpdateChapterSelection()
    {
        for (int i = 0; i < chapters.Length; i++)
        {
            var chapImage = chapters[i].transform.Find("Background").GetComponent<Image>();
            if (i == currentChapterIndex)
            {
                chapImage.DOColor(new Color32(255, 255, 255, 255), 0.5f);
            }
            else
            {
                chapImage.DOColor(new Color32(50, 50, 50, 255), 0.5f);
            }

        }
    }

    /// <summary>
    /// The incoming container is activated but kept non-interactable until its 0.25 s fade-in ends.
    /// On the first call from Start, lastIndex equals the current index, so there is no fade-out.
    /// </summary>
    private IEnumerator UpdateMissionContainer(int lastIndex)
    {
        missionContainers[currentChapterIndex].gameObject.SetActive(true);
        missionContainers[currentChapterIndex].interactable = false;

        if (lastIndex != currentChapterIndex)
        {
            missionContainers[lastIndex].interactable = false;
            missionContainers[lastIndex].DOFade(0f, 0.25f);
            yield return Yielders.Get(0.25f);
            // Unless that chapter was selected again meanwhile.
            if (lastIndex != currentChapterIndex)
            {
                missionContainers[lastIndex].gameObject.SetActive(false);
            }
        }

        missionContainers[currentChapterIndex].DOFade(1f, 0.25f);
        yield return Yielders.Get(0.25f);
        missionContainers[currentChapterIndex].interactable = true;
        // The scroll content is swapped only after the fade, so during the fade the scroll rect
        // still moves the previous container.
        missionsScrollRect.content = missionContainers[currentChapterIndex].gameObject.GetComponent<RectTransform>();
    }

    private void CreateChapterBoxes()
    {
        // Each box is positioned by offsets under ChaptersList/ChaptersContents.
        chapters = new GameObject[DataManager.instance.ChapterList.Length];
        var contents = transform.Find("ChaptersList/ChaptersContents");

        for (int i = 0; i < DataManager.instance.ChapterList.Length; i++)
        {
            var chapter = DataManager.instance.ChapterList[i];

            ChapterBoxPrefab.BackgroundElement.sprite = chapter.ChapterImage;
            ChapterBoxPrefab.ChapterNumberElement.text = string.Format("CHAPTER {0}", i + 1);
            ChapterBoxPrefab.ChapterNameElement.text = chapter.ChapterName;
            if (!chapter.IsUnlocked)
            {
                ChapterBoxPrefab.LockerLayer.SetActive(true);
                ChapterBoxPrefab.ButtonElement.interactable = false;
            }
            else
            {
                ChapterBoxPrefab.LockerLayer.SetActive(false);
                ChapterBoxPrefab.ButtonElement.interactable = true;
            }

            chapters[i] = Instantiate(ChapterBoxPrefab.ObjectPrefab, this.transform.position, this.transform.rotation);
            chapters[i].transform.SetParent(contents);

            // A copy per iteration, because the lambda would otherwise capture the shared loop
            // variable and every button would select the final value of i.
            int index = i;
            chapters[i].GetComponent<Button>().onClick.AddListener(() => { SelectChapterTab(index); });
            var rectTransform = chapters[i].GetComponent<RectTransform>();

            // Scale is reset after parenting so the box keeps unit scale under the contents.
            rectTransform.localScale = Vector3.one;
            // Box i's top is at -4.8 - i * (150 + ChapterBoxDistance) and its bottom 154.8 below
            // that. With a distance of 10 and i = 2, top is -324.8 and bottom is -479.6.
            rectTransform.offsetMax = new Vector2(0f, -4.8f + (-i * (150f + ChapterBoxDistance)));
            rectTransform.offsetMin = new Vector2(0f, -4.8f + (rectTransform.offsetMax.y - 150));

        }

        // The height is 200 per chapter plus 5 per gap: 4 chapters give 815.
        contents.GetComponent<RectTransform>().sizeDelta = new Vector2(contents.GetComponent<RectTransform>().sizeDelta.x, (chapters.Length * 200f + ((chapters.Length - 1) * 5)));

        // Scrolls the chapter list to the chapter picked in Awake. With index 2 and a distance of
        // 10, the contents move up 320.
        var position = currentChapterIndex * (150 + ChapterBoxDistance);
        contents.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, position);
    }

    private void CreateMissionBoxes()
    {
        missionContainers = new CanvasGroup[chapters.Length];
        missions = new GameObject[DataManager.instance.ChapterList.Length][];
        for (int c = 0; c < chapters.Length; c++)
        {
            missions[c] = new GameObject[DataManager.instance.ChapterList[c].Missions.Length];

            // Each container is a new GameObject with a CanvasGroup, used for fading and
            // interactability, and a RectTransform. It is named by chapter index and parented
            // under MissionsList.
            missionContainers[c] = new GameObject().AddComponent<CanvasGroup>();
            var missionTransform = missionContainers[c].gameObject.AddComponent<RectTransform>();

            missionContainers[c].gameObject.name = string.Format("MissionContainer {0}", c);
            missionContainers[c].transform.SetParent(transform.Find("MissionsList"));

            missionContainers[c].transform.localPosition = new Vector3(0, 0, 0);
            for (int m = 0; m < DataManager.instance.ChapterList[c].Missions.Length; m++)
            {
                var mission = DataManager.instance.ChapterList[c].Missions[m];

                // Get Color Sequencer Component in prefab
                MissionBoxPrefab.ObjectPrefab.GetComponent<ColorSequencer>().CycleTimeMin = 0.6f;
                MissionBoxPrefab.ObjectPrefab.GetComponent<ColorSequencer>().CycleTimeMax = 0.6f;

                if (!mission.IsUnlocked)
                {
                    MissionBoxPrefab.LockerLayer.SetActive(true);
                }
                else
                {
                    MissionBoxPrefab.LockerLayer.SetActive(false);

                    // If mission cleared, show reward based on the clearance quality.
                    if (mission.IsCleared)
                    {
                        // If expert goal reached, show expert icon
                        if (mission.IsExpertReached)
                        {
                            MissionBoxPrefab.RewardIcon.sprite = ExpertIcon;
                            MissionBoxPrefab.RewardIcon.color = new Color32(124, 210, 255, 255);
                            // Only the expert state enables the icon's ColorSequencer with a
                            // target color; the other branches disable it, because the prefab
                            // carries the last setting.
                            MissionBoxPrefab.RewardIcon.GetComponent<ColorSequencer>().enabled = true;
                            MissionBoxPrefab.RewardIcon.GetComponent<ColorSequencer>().TargetColor = new Color32(182, 230, 255, 255);
                        }
                        else
                        {
                            MissionBoxPrefab.RewardIcon.sprite = ClearedIcon;
                            MissionBoxPrefab.RewardIcon.color = new Color32(115, 171, 201, 255);
                            MissionBoxPrefab.RewardIcon.GetComponent<ColorSequencer>().enabled = false;
                        }

                        MissionBoxPrefab.RewardCounter.text = mission.ClearReward.ToString("n", IntFormatter.SpaceSeparator());
                        MissionBoxPrefab.RewardLabel.text = "REWARD";
                    }
                    // Else if mission has not been cleared once, show first clear reward.
                    else
                    {
                        MissionBoxPrefab.RewardIcon.sprite = FirstClearIcon;
                        MissionBoxPrefab.RewardIcon.color = Color.white;
                        MissionBoxPrefab.RewardIcon.GetComponent<ColorSequencer>().enabled = false;

                        MissionBoxPrefab.RewardCounter.text = mission.FirstClearReward.ToString("n", IntFormatter.SpaceSeparator());
                        MissionBoxPrefab.RewardLabel.text = "FIRST REWARD";
                        // Unlocked but uncleared missions get a 0.2 s cycle on the box's
                        // ColorSequencer instead of 0.6.
                        MissionBoxPrefab.ObjectPrefab.GetComponent<ColorSequencer>().CycleTimeMin = 0.2f;
                        MissionBoxPrefab.ObjectPrefab.GetComponent<ColorSequencer>().CycleTimeMax = 0.2f;
                    }
                }

                MissionBoxPrefab.MissionNumberElement.text = string.Format("MISSION {0}", m + 1);
                MissionBoxPrefab.MissionNameElement.text = string.Format("{0}", mission.MissionTitle);
                // The high score is written with plain formatting, unlike the reward counters.
                MissionBoxPrefab.Highscore.text = string.Format("{0}", mission.HighScore);

                missions[c][m] = Instantiate(MissionBoxPrefab.ObjectPrefab, this.transform.position, this.transform.rotation);
                missions[c][m].transform.SetParent(missionContainers[c].transform);

                var rectTransform = missions[c][m].GetComponent<RectTransform>();

                rectTransform.localScale = Vector3.one;
                // Boxes are inset 5 on each side. Box m's top is at -5 - m * (height + distance)
                // and its bottom height + 5 below that. With height 100, distance 10 and m = 2,
                // top is -225 and bottom is -330.
                rectTransform.offsetMax = new Vector2(-5f, -5f + (-m * (MissionBoxHeight + MissionBoxDistance)));
                rectTransform.offsetMin = new Vector2(5f, -5f + (rectTransform.offsetMax.y - MissionBoxHeight));

                // Locked missions get no listener, so tapping them does nothing.
                if (mission.IsUnlocked)
                {
                    // Copies per iteration, so each listener keeps its own chapter and mission
                    // rather than the loop variables.
                    int tempChapter = c;
                    int tempIndex = m;
                    missions[c][m].GetComponent<Button>().onClick.AddListener(() =>
                    {
                        OnMissionTapped(tempChapter, tempIndex); ;
                    });
                }
            }

            missionTransform.localScale = Vector3.one;

            missionTransform.anchorMin = Vector3.zero;
            missionTransform.anchorMax = Vector3.one;
            // With 5 missions, height 100 and distance 10: 15 + 500 + 40 = 555, so offsetMin.y
            // becomes -140 and the container reaches 140 below the viewport.
            float value = 15f + (missions[c].Length * MissionBoxHeight + ((missions[c].Length - 1) * MissionBoxDistance));
            // Bottom offset is basically the viewport height of the scrollrect
            // if value is lower than the viewport height, it won't scroll!
            // Height of MissionsList is 415(approximately).
            if (value > 415)
            {
                missionTransform.offsetMin = new Vector2(0f, 415 - value);
            }
            else
            {
                missionTransform.offsetMin = Vector2.zero;
            }
            missionTransform.offsetMax = Vector2.zero;

            // All containers start inactive; UpdateMissionContainer activates the selected one.
            missionContainers[c].gameObject.SetActive(false);
        }

        // The scrollbar is bound once, while the scroll content changes with each chapter
        // selection.
        missionsScrollRect.verticalScrollbar = missionsScrollBar;
    }
}
