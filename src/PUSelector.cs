using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PUSelector : MonoBehaviour
{
    #region Reference

    private static PUSelector _instance;
    public GameObject PUBoxPrefab;
    public RectTransform ContentRect;
    public Image HeaderBackground;
    public Text HeaderText;
    public Button ShopButton;
    public Button ConfirmButton;
    public Text ConfirmText;
    #endregion

    #region Local
    private List<SpawnedBoxes> spawnedBoxes = new List<SpawnedBoxes>();
    public int[] currentSelectedIndex;

    public class SpawnedBoxes
    {
        public GameObject Object;
        public ItemData PUData;
        public PUBox PUBoxComp;
    }


    //Handles the selection of visible boxes based on index
    //INDEX:  0 = DEVASTATION       1 = RESTORATION
    public void InitializeSelector(int typeIndex)
    {
        // Counts only unlocked items, so it is both the box index and the slot in spawnedBoxes.
        int selectionIndex = 0;
        // -1 marks an empty selection slot; there are always exactly two slots.
        currentSelectedIndex = new int[] { -1, -1 };

        RectTransform tempRT = null;
        //Holds the item data of the chosen type
        ItemData[] itemList = null;

        switch (typeIndex)
        {
            case 0:
                itemList = DataManager.instance.DevastationsList;
                HeaderBackground.color = DefinedColors.DevastationDark;
                HeaderText.color = DefinedColors.DevastationDefault;
                HeaderText.text = "PICK 2 DEVASTATION POWERUPS";
                break;

            case 1:
                itemList = DataManager.instance.RestorationsList;
                HeaderBackground.color = DefinedColors.RestorationDark;
                HeaderText.color = DefinedColors.RestorationDefault;
                HeaderText.text = "PICK 2 RESTORATION POWERUPS";
                break;
        }

        //Removes all listeners from the confirm button upon spawn of new dialog
        // Cleared each time so a previous opening's listener does not confirm the wrong type as
        // well.
        ConfirmButton.onClick.RemoveAllListeners();
        ConfirmButton.onClick.AddListener(() => { ConfirmSelection(typeIndex); });

        //Spawns all boxes initially. Boxes that are not unlocked, will not spawn initially

        for (int PUIndex = 0; PUIndex < itemList.Length; PUIndex++)
        {
            if (itemList[PUIndex].IsUnlocked)
            {
                spawnedBoxes.Add(new SpawnedBoxes());

                //Instantiate prefab at runtime, assigns the data of the item at the time, and assigns index accordingly
                spawnedBoxes[selectionIndex].Object = Instantiate(PUBoxPrefab, transform.position, transform.rotation);
                spawnedBoxes[selectionIndex].PUData = itemList[PUIndex];
                tempRT = spawnedBoxes[selectionIndex].Object.GetComponent<RectTransform>();

                //Sets boxes to a rect transform
                spawnedBoxes[selectionIndex].Object.transform.SetParent(ContentRect.transform);
                // Boxes are spaced 172 units apart, 160 wide plus a 12 gap, starting at 80; box 2
                // sits at 424.
                tempRT.anchoredPosition = new Vector2(80f + (selectionIndex * 172f), 0f);
                tempRT.localScale = Vector3.one;

                //Initializes the Box Data
                spawnedBoxes[selectionIndex].PUBoxComp = spawnedBoxes[selectionIndex].Object.GetComponent<PUBox>();    //Assigns object component
                spawnedBoxes[selectionIndex].PUBoxComp.PUBoxInit(
                    spawnedBoxes[selectionIndex].PUData.ShopName,
                    spawnedBoxes[selectionIndex].PUData.Icon,
                    typeIndex
                    );

                //Boxes are then assigned button actions. In this case selecting/deselecting the box
                int boxIndex = selectionIndex;
                // boxIndex is a per-iteration copy so each listener keeps its own index rather
                // than the final counter.
                spawnedBoxes[selectionIndex].Object.GetComponent<Button>().onClick.AddListener(() => { OnBoxTapped(boxIndex); });
                selectionIndex++;
            }
        }

        //Edits rect transform to fit number of boxes available
        ContentRect.sizeDelta = new Vector2((selectionIndex * 160) + ((selectionIndex - 1) * 12), ContentRect.sizeDelta.y);

        //Forces minimum size to 640f
        if(ContentRect.sizeDelta.x < 640f)
        {
            ContentRect.sizeDelta = new Vector2(640f, ContentRect.sizeDelta.y);
        }


        //Initial animation of boxes. Animates the box and the object inside to the size and scale that they should be

        ItemData[] SelectedLoadout = DataManager.instance.GetSelectedPowerUp(typeIndex);
        int selectedBoxIndex = 0;
        // At most two boxes match the saved loadout, so selectedBoxIndex stays within the two
        // slots.
        for (int index = 0; index < spawnedBoxes.Count; index++)
        {
            if(spawnedBoxes[index].PUData == SelectedLoadout[0] || spawnedBoxes[index].PUData == SelectedLoadout[1])
            {
                currentSelectedIndex[selectedBoxIndex] = index;
                spawnedBoxes[index].PUBoxComp.AnimateSelection(true);
                selectedBoxIndex++;
            }
            else
            {
                spawnedBoxes[index].PUBoxComp.AnimateSelection(false);
            }
        }
        // The confirm button follows the slots filled here, not the last opening.
        VerifySelection();
    }

    #endregion

    #region Core

    //Destroys boxes after closing dialog
    private void OnDisable()
    {
        // Boxes are destroyed on close so the next InitializeSelector starts from an empty list at
        // index 0.
        for(int i = 0; i < spawnedBoxes.Count; i++)
        {
            Destroy(spawnedBoxes[i].Object);
        }
        spawnedBoxes.Clear();
    }

    //Checks for confirmation eligibility
    //Works in pair with disable and enable of confirmation button
    private void VerifySelection()
    {
        // Confirmation is allowed only when both slots hold a box index.
        for(int i = 0; i < currentSelectedIndex.Length; i++)
        {
            if(currentSelectedIndex[i] == -1)
            {
                DisallowConfirmation();
                return;
            }
        }
        AllowConfirmation();
    }

    private void DisallowConfirmation()
    {
        ConfirmButton.interactable = false;
        ConfirmText.text = "Please select 2 powerups";
    }

    private void AllowConfirmation()
    {
        ConfirmButton.interactable = true;
        ConfirmText.text = "CONFIRM SELECTION";
    }

    //Confirms player input and writes to save file
    private void ConfirmSelection(int typeIndex)
    {
        string[] returnArray = new string[currentSelectedIndex.Length];
        for (int i = 0; i < currentSelectedIndex.Length; i++)
        {
            // Only reachable through the confirm button, which VerifySelection enables only when
            // neither slot is -1.
            returnArray[i] = spawnedBoxes[currentSelectedIndex[i]].PUData.ItemName;
        }
        switch (typeIndex)
        {
            case 0: //Devastation
                DataManager.instance.ActiveSaveData.SelectDevastation(returnArray);
                break;

            case 1: //Restoration
                DataManager.instance.ActiveSaveData.SelectRestoration(returnArray);
                break;
        }
        MissionPreview.instance.UpdatePlayerLoadout();
        MenuManager.instance.CloseDialogBox();
    }

    public void OnBoxTapped(int boxIndex)
    {

        // Tapping a box that is already selected frees its slot and returns.
        for(int currentIndex = 0; currentIndex < currentSelectedIndex.Length; currentIndex++)
        {

            //DESELECT
            if (currentSelectedIndex[currentIndex] == boxIndex)
            {
                spawnedBoxes[boxIndex].PUBoxComp.AnimateSelection(false);
                currentSelectedIndex[currentIndex] = -1;
                VerifySelection();
                return;
            }
        }
        //SELECT NEW LOADOUT
        for (int currentIndex = 0; currentIndex < currentSelectedIndex.Length; currentIndex++)
        {

            // Otherwise the box fills the first free slot.
            if (currentSelectedIndex[currentIndex] == -1)
            {
                spawnedBoxes[boxIndex].PUBoxComp.AnimateSelection(true);
                currentSelectedIndex[currentIndex] = boxIndex;
                VerifySelection();            
                return;
            }
        }
        // SELECT OVERWRITE
        spawnedBoxes[currentSelectedIndex[0]].PUBoxComp.AnimateSelection(false);
        currentSelectedIndex[0] = boxIndex;
        spawnedBoxes[boxIndex].PUBoxComp.AnimateSelection(true);
        //SELECT PUSH LAST
        int ReplacementIndex = currentSelectedIndex[0];
        currentSelectedIndex[0] = currentSelectedIndex[1];
        currentSelectedIndex[1] = ReplacementIndex;
        VerifySelection();
    }
    #endregion

    #region Properties
    //Search for Instance
    public static PUSelector instance
    {
        get
        {
            // Looked up lazily once and cached; FindObjectOfType finds only active objects.
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<PUSelector>();
            }
            return _instance;
        }
    }
    #endregion
}
