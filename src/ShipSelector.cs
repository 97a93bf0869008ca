/*
 * Builds a horizontal row of ship boxes from the ship list, tracks the selected one and writes the
 * confirmed choice into the save data. InitializeSelector creates one box per ship, wires taps
 * only for ships above level 0, sizes the content rect and highlights the saved active ship.
 * OnBoxTapped moves the highlight. ConfirmSelection stores the ship name, refreshes the mission
 * preview when one exists and closes the dialog. OnDisable destroys every box and empties the
 * list, so the selector has to be initialized again each time it is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class ShipSelector : MonoBehaviour
{
    #region Instance
    private static ShipSelector _instance;
    /// <summary>
    /// Lazy lookup: the first access searches the scene for a ShipSelector and caches it.
    /// </summary>
    public static ShipSelector instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ShipSelector>();
            }

            return _instance;
        }
    }
    #endregion

    public class SpawnedBoxes
    {
        public GameObject Object;
        public ItemUpgradeableData ShipData;
        public ShipSelectorBox SelectorBoxComp;
    }
    private List<SpawnedBoxes> spawnedBoxes = new List<SpawnedBoxes>();

    public GameObject ShipBoxPrefab;
    public RectTransform ContentRect;
    public Button ConfirmButton;

    /// <summary>
    /// Index into spawnedBoxes. It stays 0 when no box matches the saved active ship.
    /// </summary>
    public int currentSelectedIndex;

    public void InitializeSelector()
    {
        currentSelectedIndex = 0;
        RectTransform Rect = null;

        var Data = DataManager.instance.ShipsList;

        // Removing old listeners first stops repeated initialization from attaching
        // ConfirmSelection more than once.
        ConfirmButton.onClick.RemoveAllListeners();
        ConfirmButton.onClick.AddListener(()=> { ConfirmSelection(); });

        for (int i = 0; i < Data.Length; i++)
        {
            // Indexing by i relies on the list being empty on entry, which OnDisable's Clear
            // provides.
            spawnedBoxes.Add(new SpawnedBoxes());
            spawnedBoxes[i].Object = Instantiate(ShipBoxPrefab, transform.position, transform.rotation);
            spawnedBoxes[i].ShipData = Data[i];

            Rect = spawnedBoxes[i].Object.GetComponent<RectTransform>();

            spawnedBoxes[i].Object.transform.SetParent(ContentRect.transform);
            // Boxes sit 220 units apart starting at x 100: box 0 at 100, box 1 at 320, box 2 at
            // 540.
            Rect.anchoredPosition = new Vector2(100 + (i * 220), 0);
            Rect.localScale = Vector3.one;

            spawnedBoxes[i].SelectorBoxComp = spawnedBoxes[i].Object.GetComponent<ShipSelectorBox>();

            // Ships at level 0 show the level 1 sprite; owned ships ask GetShipSprite for -1. The
            // unlocked flag is true only for levels above 0.
            spawnedBoxes[i].SelectorBoxComp.ShipSelectorBoxInit(spawnedBoxes[i].ShipData.ShopName, 
                spawnedBoxes[i].ShipData.CurrentLevel == 0 ? spawnedBoxes[i].ShipData.GetShipSprite(1) : spawnedBoxes[i].ShipData.GetShipSprite(-1), 
                spawnedBoxes[i].ShipData.CurrentLevel, spawnedBoxes[i].ShipData.CurrentLevel == 0 ? false : true);

            // The lambda gets its own copy of i; capturing the loop variable would make every box
            // report the final index.
            int boxIndex = i;
            if(spawnedBoxes[i].ShipData.CurrentLevel > 0)
            {
                spawnedBoxes[i].Object.GetComponent<Button>().onClick.AddListener(() =>
                {
                    OnBoxTapped(boxIndex);
                });
            }
        }

        // Width is 200 per box plus a 20 gap between boxes, with a floor of 640. Three ships give
        // 600 + 40 = 640, and two give 420, raised to 640.
        ContentRect.sizeDelta = new Vector2((Data.Length * 200) + ((Data.Length - 1) * 20), ContentRect.sizeDelta.y);
        if(ContentRect.sizeDelta.x < 640)
        {
            ContentRect.sizeDelta = new Vector2(640, ContentRect.sizeDelta.y);
        }

        ItemUpgradeableData SelectedShip = DataManager.instance.GetShipData(DataManager.instance.ActiveSaveData.ActiveShip);
        for(int i = 0; i < spawnedBoxes.Count; i++)
        {
            // Matches the saved ship by comparing data object references.
            if(spawnedBoxes[i].ShipData == SelectedShip)
            {
                currentSelectedIndex = i;
                spawnedBoxes[i].SelectorBoxComp.AnimateSelection(true);
            }
            else
            {
                spawnedBoxes[i].SelectorBoxComp.AnimateSelection(false);
            }
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < spawnedBoxes.Count; i++)
        {
            Destroy(spawnedBoxes[i].Object);
        }
        spawnedBoxes.Clear();
    }

    private void ConfirmSelection()
    {
        DataManager.instance.ActiveSaveData.ActiveShip = spawnedBoxes[currentSelectedIndex].ShipData.ShipName;

        if(MissionPreview.instance != null)
        {
            MissionPreview.instance.UpdatePlayerLoadout();
        }

        MenuManager.instance.CloseDialogBox();
    }

    public void OnBoxTapped(int boxIndex)
    {
        if(boxIndex != currentSelectedIndex)
        {
            // The old box is deselected before the index moves, so only one highlight shows.
            spawnedBoxes[currentSelectedIndex].SelectorBoxComp.AnimateSelection(false);
            currentSelectedIndex = boxIndex;
            spawnedBoxes[boxIndex].SelectorBoxComp.AnimateSelection(true);
        }
    }
}
