/*
 * Shows a weapon's name, description and icon in an info dialog, using a two-step close.
 * CloseDialog clears the animator's "Display" flag, and DisableDialog deactivates the object only
 * after DisableTrigger has set its flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponDescription : MonoBehaviour 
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
	}

	public void DisableDialog()
	{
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
    }

}
