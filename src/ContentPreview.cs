/*
 * Shows the detail panel for the ship or item a ContentBox selects and rebuilds the buy button's
 * action on each call. UpdateContent loads data by Type and Name, then fills the title,
 * description and icon. In purchase mode it prices the item against the player's Solarites: short
 * funds send the button to dialog 7, enough funds to BuyPressed. BuyPressed hands the cached data
 * to confirmation dialog 2, so the data fields hold whatever UpdateContent loaded last.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ContentPreview : MonoBehaviour {

	public ContentType Type;
	public string Name;
	public UIComponent UIComponents;
	public bool SufficientSolarite;
	public ScrollRect ScrollRectComponent;

	ItemUpgradeableData DataUpgradeable;
	ItemData Data;

	float LastExecution;

	public void UpdateContent (string ContentName, bool IsPurchase) {

		// Unity cannot start a coroutine on an inactive object, so the whole refresh is skipped
		// then.
		if(!gameObject.activeSelf)	return;

		Name = ContentName;

		StartCoroutine(ScrollRectAnim());

		// Cleared first so repeated calls do not stack listeners from earlier items.
		UIComponents.BuyButton.onClick.RemoveAllListeners();

		if(Type == ContentType.Ships){
			DataUpgradeable = DataManager.instance.GetShipData(ContentName);

			// Purchase mode shows the level being bought and info mode the current one, never
			// below 1: buying at level 2 shows LV 3, and an unowned ship (level 0) in info mode
			// shows LV 1.
			int DisplayLevel = (IsPurchase) ? DataUpgradeable.CurrentLevel + 1 : DataUpgradeable.CurrentLevel;
			if(DisplayLevel < 1)	DisplayLevel = 1;

			UIComponents.ItemTitle.text = string.Format("{0} <color=#32BEE9ff>LV {1}</color>", DataUpgradeable.ShopName, DisplayLevel);
			
			string Desc = DataUpgradeable.ShopDescription;
			// An @ in shop text marks a line break.
			Desc = Desc.Replace("@", "\n");			
			UIComponents.ItemDesc.text = Desc;
			UIComponents.ItemIcon.sprite = DataUpgradeable.GetShipSprite(DisplayLevel);

			if(IsPurchase){
				UIComponents.BuyButton.gameObject.SetActive(true);
				// Same indexing as the shop tile, giving the price of the next level, formatted
				// with "n" group separators from IntFormatter.
				UIComponents.BuyCost.text = DataUpgradeable.UpgradeCost[DataUpgradeable.CurrentLevel].ToString("n", IntFormatter.SpaceSeparator());

				if(DataManager.instance.ActiveSaveData.Solarites < DataUpgradeable.UpgradeCost[DataUpgradeable.CurrentLevel]){
					UIComponents.BuyButton.image.color = Color.red;
					SufficientSolarite = false;
					UIComponents.BuyInfo.text = "GET MORE SOLARITE";
					UIComponents.BuyButton.onClick.AddListener(() => {
						MenuManager.instance.ShowCustomDialogBox(7);
					});
					UIComponents.BuyButton.GetComponent<ColorSequencer>().enabled = false;
				}else{
					UIComponents.BuyButton.image.color = new Color32(241, 196, 15, 255);
					SufficientSolarite = true;
					UIComponents.BuyInfo.text = "PURCHASE";
					UIComponents.BuyButton.onClick.AddListener(() => {
						BuyPressed();
					});
					UIComponents.BuyButton.GetComponent<ColorSequencer>().enabled = true;
				}
			}else{
				UIComponents.BuyButton.gameObject.SetActive(false);
			}
		}else{

			//Get Reference to corresponding data by IDs
			switch(Type){
				case ContentType.Weapon:
					Data = DataManager.instance.GetWeaponData(Name);
					break;
				case ContentType.Devastation:
					Data = DataManager.instance.GetDevastationData(Name);
					break;
				case ContentType.Restoration:
					Data = DataManager.instance.GetRestorationData(Name);
					break;
			}

			
			string Desc = Data.ShopDescription;
			Desc = Desc.Replace("@", "\n");

			UIComponents.ItemTitle.text = Data.ShopName;
			UIComponents.ItemDesc.text = Desc;
			UIComponents.ItemIcon.sprite = Data.Icon;

			if(IsPurchase){
				UIComponents.BuyButton.gameObject.SetActive(true);

				UIComponents.BuyCost.text = Data.UnlockCost.ToString("n", IntFormatter.SpaceSeparator());

				// Same split as for ships: short funds lead to dialog 7, enough funds lead to
				// BuyPressed.
				if(DataManager.instance.ActiveSaveData.Solarites < Data.UnlockCost){
					UIComponents.BuyButton.image.color = Color.red;
					SufficientSolarite = false;
					UIComponents.BuyInfo.text = "GET MORE SOLARITE";
					UIComponents.BuyButton.onClick.AddListener(() => {
						MenuManager.instance.ShowCustomDialogBox(7);
					});
				}else{
					UIComponents.BuyButton.image.color = new Color32(241, 196, 15, 255);
					SufficientSolarite = true;
					UIComponents.BuyInfo.text = "PURCHASE";
					UIComponents.BuyButton.onClick.AddListener(() => {
						BuyPressed();
					});
				}
			}else{
				UIComponents.BuyButton.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Stops scroll inertia at once, then sets the description's y to -10000 after one frame and
	/// again after the next. Both writes land after UpdateContent has assigned the new text in the
	/// current frame.
	/// </summary>
	IEnumerator ScrollRectAnim(){
		ScrollRectComponent.StopMovement();

		yield return null;
		UIComponents.ItemDesc.GetComponent<RectTransform>().anchoredPosition = new Vector2(UIComponents.ItemDesc.GetComponent<RectTransform>().anchoredPosition.x, -10000);
		
		yield return null;
		UIComponents.ItemDesc.GetComponent<RectTransform>().anchoredPosition = new Vector2(UIComponents.ItemDesc.GetComponent<RectTransform>().anchoredPosition.x, -10000);
	}

	void Update(){
		if(Input.GetKeyDown(KeyCode.G)){
			// Pressing G applies the same description offset by hand.
			UIComponents.ItemDesc.GetComponent<RectTransform>().anchoredPosition = new Vector2(UIComponents.ItemDesc.GetComponent<RectTransform>().anchoredPosition.x, -10000);
		}
	}

	/// <summary>
	/// Relies on UpdateContent having cached DataUpgradeable or Data for the current Type; ships
	/// pass only their data, other items also pass the Type.
	/// </summary>
	public void BuyPressed(){
		MenuManager.instance.ShowCustomDialogBox(2);

		if(Type == ContentType.Ships){
			MenuManager.instance.CustomDialogBoxes[2].gameObject.GetComponent<UIDialog_PurchaseConfirmation>().UpdateWindow(DataUpgradeable);
		}else{
			MenuManager.instance.CustomDialogBoxes[2].gameObject.GetComponent<UIDialog_PurchaseConfirmation>().UpdateWindow(Data, Type);
		}
	}

	public void RefreshContents(){
		// Only refreshes the coin counter; the panel itself is redrawn by UpdateContent.
		CoinsCounter.instance.UpdateCounter();
	}

	[System.Serializable]
	public class UIComponent{
		public Text ItemTitle;
		public Text ItemDesc;
		public Image ItemIcon;
		public Button BuyButton;
		public Text BuyCost;
		public Text BuyInfo;
	}
}
