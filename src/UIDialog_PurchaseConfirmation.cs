/*
 * Fills a reusable confirmation dialog, either for an unlockable item or for the next level of an
 * upgradeable ship, and wires its confirm button to carry out the purchase. The confirm handler
 * subtracts the cost from Solarites and records the item or upgrade in the active save. It also
 * saves and re-reads the data and refreshes every SolariteCounter in the scene. It then returns
 * the menu to the "Category" sublayer, closes this dialog and shows a success dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDialog_PurchaseConfirmation : MonoBehaviour 
{
	public Text					UIItemName;
	public Text					UICostValue;
	public Image				UIItemIcon;
	
	public Button				UIConfirmButton;
	
	public void UpdateWindow(ItemData itemData, ContentType type)
	{
		this.UIItemName.text			= itemData.ShopName;
		this.UICostValue.text			= itemData.UnlockCost.ToString("n", IntFormatter.SpaceSeparator());
		this.UIItemIcon.sprite			= itemData.Icon;
		
		// The same button serves every item, so old listeners are removed first; otherwise one
		// press would also buy items shown earlier.
		this.UIConfirmButton.onClick.RemoveAllListeners();
		// The lambda captures itemData and type, so the purchase applies to whatever item was
		// passed to the most recent UpdateWindow call.
		this.UIConfirmButton.onClick.AddListener(() =>
		{
			DataManager.instance.ActiveSaveData.Solarites -= itemData.UnlockCost;
			switch(type)
			{
				case ContentType.Weapon:
					DataManager.instance.ActiveSaveData.AddWeapon(itemData.ItemName);
					break;
				case ContentType.Devastation:
				    DataManager.instance.ActiveSaveData.AddDevastation(itemData.ItemName);
					break;
				case ContentType.Restoration:
				    DataManager.instance.ActiveSaveData.AddRestoration(itemData.ItemName);
					break;
			}
			DataManager.instance.SaveData();
			DataManager.instance.ReadSaveData();
			
		    SolariteCounter[] solariteCounters = FindObjectsOfType<SolariteCounter>();
            foreach (SolariteCounter solariteCounter in solariteCounters)
            {
                solariteCounter.UpdateValue();
            }
			
			MenuManager.instance.SublayerChange("Category", true);
			MenuManager.instance.CloseDialogBox();
		    MenuManager.instance.ShowImageDialogBox("SUCCESSFULLY PURCHASED!",
			    $"You've successfully purchased {itemData.ShopName}!\n{(type == ContentType.Restoration ? "The weapon would appear randomly as a power-up in game! Thank you!" : "The Power-UP would appear randomly in the game! Thank you!")}"
			, itemData.Icon);
		});
	}

    public void UpdateWindow(ItemUpgradeableData itemData)
    {
	    // The title shows the level being bought (CurrentLevel + 1), and the cost is read at index
	    // CurrentLevel; at level 0, for example, it says LV 1 and charges UpgradeCost[0].
	    this.UIItemName.text = $"{itemData.ShopName} <color=#32BEE9ff>LV {itemData.CurrentLevel+1}</color>";
	    this.UICostValue.text = itemData.UpgradeCost[itemData.CurrentLevel].ToString("n", IntFormatter.SpaceSeparator());
	    this.UIItemIcon.sprite = itemData.GetShipSprite(itemData.CurrentLevel+1);

	    this.UIConfirmButton.onClick.RemoveAllListeners();
	    this.UIConfirmButton.onClick.AddListener(() =>
	    {
		    // The cost is read before UpgradeShip, so the index still points at the level being
		    // bought.
		    DataManager.instance.ActiveSaveData.Solarites -= itemData.UpgradeCost[itemData.CurrentLevel]; // reduce solarites.
		    DataManager.instance.ActiveSaveData.UpgradeShip(itemData.ShipName);

		    SolariteCounter[] solariteCounters = FindObjectsOfType<SolariteCounter>();
		    foreach (SolariteCounter solariteCounter in solariteCounters)
		    {
			    solariteCounter.UpdateValue();
		    }
		    
		    DataManager.instance.SaveData();
		    DataManager.instance.ReadSaveData();
		    MenuManager.instance.SublayerChange("Category", true);
		    MenuManager.instance.CloseDialogBox();
		    
		    // CurrentLevel is read again after UpgradeShip; a value of 1 gets the ship-change
		    // hint, and any other value gets the auto-applied message.
		    MenuManager.instance.ShowImageDialogBox("SUCCESSFULLY PURCHASED!",
			    $"You've successfully purchased\n<color=#32BEE9ff>{itemData.ShopName} LV {itemData.CurrentLevel}</color>!\n{(itemData.CurrentLevel == 1 ? "You can change your ship at the mission briefing!" : "The upgrades are applied automatically. Thank you!")}"
				    , itemData.GetShipSprite(-1));
	    });
    }
}
