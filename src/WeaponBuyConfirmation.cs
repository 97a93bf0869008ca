/*
 * Drives the weapon purchase dialog. UpdateContent loads a weapon by name and shows its details,
 * the player's Solarites and the cost, and enables the buy button only when the player can afford
 * it. ConfirmPurchase checks the balance again, then deducts the cost, adds the weapon, saves and
 * fires the "Confirm" animator trigger. CloseDialog clears the "Display" flag; the object is
 * deactivated only when DisableDialog runs after DisableTrigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponBuyConfirmation : MonoBehaviour 
{
	public 	UIComponent 	UIComponents;
	
	private ItemData 		Data;
	private bool 			Disable;
	
	public void UpdateContent(string ContentName)
	{
		Data = DataManager.instance.GetWeaponData(ContentName);
		
		UIComponents.ItemTitle.text			= Data.ShopName;
		UIComponents.ItemDesc.text			= Data.ShopDescription;
		UIComponents.Portrait.sprite		= Data.Icon;
		UIComponents.CoinsOwned.text		= DataManager.instance.ActiveSaveData.Solarites.ToString("n", IntFormatter.SpaceSeparator());
		UIComponents.BuyCost.text			= Data.UnlockCost.ToString("n", IntFormatter.SpaceSeparator());

        // An exactly equal balance counts as affordable; 500 Solarites against a 500 cost leaves
        // the button enabled.
        if(DataManager.instance.ActiveSaveData.Solarites < Data.UnlockCost)
        {
            UIComponents.BuyCost.color      = Color.red;
            UIComponents.BuyButton.interactable = false;
        }
        else
        {
            UIComponents.BuyCost.color      = new Color32(241, 203, 51, 255);
            UIComponents.BuyButton.interactable = true;
        }
	}

	public void DisableDialog()
	{
		// The object is deactivated only once DisableTrigger has set the flag, and the flag is
		// cleared so further DisableDialog calls do nothing until it is set again.
		if(Disable)
		{
			Disable = false;
			this.gameObject.SetActive(false);
		}
	}
	
	public void DisableTrigger()
	{
		Disable = true;
	}
	
    public void ConfirmPurchase()
    {
		// The balance is checked again at confirm time, so a confirm without enough Solarites
		// changes nothing and fires no trigger.
		if(DataManager.instance.ActiveSaveData.Solarites >= Data.UnlockCost)
		{
			DataManager.instance.ActiveSaveData.Solarites -= Data.UnlockCost;
			DataManager.instance.ActiveSaveData.AddWeapon(Data.ItemName);
			DataManager.instance.SaveData();
			GetComponent<Animator>().SetTrigger("Confirm");
		}
    }
	
	/// <summary>
	/// Refreshes every shop card and the coin counter so they reflect the new purchase.
	/// </summary>
	public void RefreshContents()
	{
		WeaponShopContentManager.instance.UpdateWeaponShopContents();
		CoinsCounter.instance.UpdateCounter();
	}

    public void CloseDialog()
    {
        GetComponent<Animator>().SetBool("Display", false);
    }
    
    [System.Serializable]
    public class UIComponent
    {
		public Text 	ItemTitle;
		public Image 	Portrait;
		public Text 	ItemDesc;
		public Text 	BuyCost;
		public Text 	CoinsOwned;
		public Button 	BuyButton;
    }
}
