/*
 * Shows the save's Solarite total with space-separated digit groups, refreshed on enable or by
 * UpdateValue. The optional more button opens the last shop category tab and, when ChangeScn is
 * set, first switches to the store layer.
 */
using UnityEngine;
using UnityEngine.UI;

public class SolariteCounter : MonoBehaviour
{
    public Text UIValue;
    public Button UIMoreButton;

    public TabNavigation TabComp;

    public bool ChangeScn = true;

    public void UpdateValue()
    {
        UIValue.text = DataManager.instance.ActiveSaveData.Solarites.ToString("n", IntFormatter.SpaceSeparator());
    }

    private void Awake()
    {
        if(UIMoreButton)
        {
            UIMoreButton.onClick.AddListener(ChangeToStoreTab);
        }
    }

    void ChangeToStoreTab()
    {
        if(ChangeScn)
        {
            MenuManager.instance.LayerChange("StoreLayer");
        }

        // Always targets the last entry of ShopCategories, even when ChangeScn is false.
        TabComp.OnTabPressed(TabComp.ShopCategories[TabComp.ShopCategories.Length - 1].Tab);
    }

    private void OnEnable()
    {
        UpdateValue();
    }
}
