/*
 * Fills one shop tile for the item named by ContentName from DataManager data. By Type it uses
 * either an upgradeable-ship layout or an unlockable-item layout, and it hooks its two buttons to
 * open a ContentPreview sublayer. ContentManager creates the tiles, sets ContentName and calls
 * ContentBoxUpdate, then calls it again each time the shop is re-enabled. Start also refreshes
 * once and wires the buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContentBox : MonoBehaviour {

	public ContentType Type;
	public UIComponent UIComponents;
	public string ContentName;
	public Color32 ColorTheme;
	public string SublayerName;

	ItemUpgradeableData DataUpgradeable;
	ItemData Data;

	/// <summary>
	/// Refreshes with the values ContentManager set, then wires the buttons; each ButtonInit call
	/// adds another listener, so a second call makes every click fire twice.
	/// </summary>
	void Start () {
		ContentBoxUpdate();
		ButtonInit();
	}

	public void ContentBoxUpdate(){
		if(Type == ContentType.Ships){
			DataUpgradeable = DataManager.instance.GetShipData(ContentName);
			UIComponents.Title.text = DataUpgradeable.ShopName;

			// A level above zero means the ship is owned: owned ships use GetShipSprite(-1), while
			// unowned ones show the level-1 sprite in grey with Info disabled.
			if(DataUpgradeable.CurrentLevel > 0){
				UIComponents.Title.color = new Color32(52,152,219,255);
				UIComponents.Portrait.sprite = DataUpgradeable.GetShipSprite(-1);
				UIComponents.Portrait.color = Color.white;   
  				UIComponents.OwnedRing.SetActive(true);
			}
			else{
				UIComponents.Portrait.sprite = DataUpgradeable.GetShipSprite(1);
				UIComponents.Portrait.color = Color.grey;
				UIComponents.InfoButton.interactable = false;
				UIComponents.OwnedRing.SetActive(false);
			}

			UIComponents.LevelText.text = (DataUpgradeable.CurrentLevel > 0) ? string.Format("{0}", DataUpgradeable.CurrentLevel) : "-"; 
			// Fill is current level over max level, e.g. level 2 of 5 gives 0.4; the float casts
			// avoid integer division, which would give 0 here.
			UIComponents.LevelBar.value = ((float)DataUpgradeable.CurrentLevel) / ((float)DataUpgradeable.MaxLevel);

			if(DataUpgradeable.CurrentLevel != DataUpgradeable.MaxLevel){

				// UpgradeCost is indexed by the current level, so entry 0 is the purchase price
				// and entry n is the cost from level n to n+1; at max level the array is not read
				// and MAX is shown.
				UIComponents.BuyCost.text = string.Format("{0}", DataUpgradeable.UpgradeCost[DataUpgradeable.CurrentLevel]);
				// Price text turns red when the player's Solarites cannot cover it, dark grey
				// otherwise.
				if(DataManager.instance.ActiveSaveData.Solarites < DataUpgradeable.UpgradeCost[DataUpgradeable.CurrentLevel]){
					UIComponents.BuyCost.color = Color.red;
				}
				else{
					UIComponents.BuyCost.color = new Color32(20, 20, 20, 255);
				}
			}else{
				UIComponents.BuyCost.text = "MAX";
				UIComponents.BuyCost.color = new Color32(52,152,219,255);
				UIComponents.BuyButton.interactable = false;
			}
		}
		else{ // Not ShipShop

			//Get Reference to corresponding data by IDs
			switch(Type){
				case ContentType.Weapon:
					Data = DataManager.instance.GetWeaponData(ContentName);
					break;
				case ContentType.Devastation:
					Data = DataManager.instance.GetDevastationData(ContentName);
					break;
				case ContentType.Restoration:
					Data = DataManager.instance.GetRestorationData(ContentName);
					break;
			}

			// Non-ship items have three states: locked with an unmet prerequisite (show the
			// requirement, no buying), locked but unlockable (show the price), or owned (theme
			// colours, no buying).
			if(!Data.IsUnlocked){
				if(!Data.CheckPrerequisite()){
					UIComponents.PrerequisiteBlock.SetActive(true);

					// These placeholders keep the text formatting working if Type matches none of
					// the cases below.
					ItemData prereq = new ItemData();
					string type = "#ERROR";

					switch(Type){
						case ContentType.Weapon:
							prereq = DataManager.instance.GetWeaponData(Data.ItemPrerequisite);
							type = "Weapon";
							break;
						case ContentType.Devastation:
							prereq = DataManager.instance.GetDevastationData(Data.ItemPrerequisite);
							type = "Devastation";
							break;
						case ContentType.Restoration:
							prereq = DataManager.instance.GetRestorationData(Data.ItemPrerequisite);
							type = "Restoration";
							break;
					}

					UIComponents.PrerequisiteText.text = string.Format("<size=28>REQUIRES {0}</size>\n{1}", type, prereq.ShopName);
					UIComponents.PrerequisiteIcon.sprite = prereq.Icon;
				
					UIComponents.BuyCost.text = "LOCKED";
					UIComponents.BuyButton.interactable = false;
				}else{
					UIComponents.PrerequisiteBlock.SetActive(false);

					UIComponents.BuyCost.text = string.Format("{0}", Data.UnlockCost);
					if(DataManager.instance.ActiveSaveData.Solarites < Data.UnlockCost){
						UIComponents.BuyCost.color = Color.red;
					}else{
						UIComponents.BuyCost.color = new Color32(20, 20, 20, 255);
					}

					UIComponents.BuyButton.interactable = true;
				}

				// Both locked states dim the portrait; only the owned state tints it with
				// ColorTheme.
				UIComponents.Portrait.color = new Color(0.3f, 0.3f, 0.3f, 1);
			}else{
				UIComponents.PrerequisiteBlock.SetActive(false);

				UIComponents.Title.color = ColorTheme;
				UIComponents.Portrait.color = ColorTheme;
				UIComponents.BuyCost.text = "OWNED";
				UIComponents.BuyCost.color = new Color32(43,43,43,255);
				UIComponents.BuyButton.GetComponent<Image>().color = ColorTheme;
				UIComponents.BuyButton.interactable = false;
			}

			// Name and icon are set after the state branches, so they apply in every non-ship
			// state.
			UIComponents.Title.text = Data.ShopName;
			UIComponents.Portrait.sprite = Data.Icon;
		}
	}

	public void ButtonInit(){
		UIComponents.BuyButton.onClick.AddListener(Buy);
		UIComponents.InfoButton.onClick.AddListener(Info);
	}

	public void Buy(){
		MenuManager.instance.SublayerChange(SublayerName);
		// Type must be set before UpdateContent, which picks ship or item data by it; true opens
		// the purchase view.
		MenuManager.instance.GetSublayerObject(SublayerName).GetComponent<ContentPreview>().Type = Type;
		MenuManager.instance.GetSublayerObject(SublayerName).GetComponent<ContentPreview>().UpdateContent(ContentName, true);
	}

	public void Info(){
		MenuManager.instance.SublayerChange(SublayerName);
		MenuManager.instance.GetSublayerObject(SublayerName).GetComponent<ContentPreview>().Type = Type;
		// false opens the same preview with the buy button hidden.
		MenuManager.instance.GetSublayerObject(SublayerName).GetComponent<ContentPreview>().UpdateContent(ContentName, false);
	}

	[System.Serializable]
	public class UIComponent{
		public Text Title;
		public Image Portrait;
		public Button BuyButton;
		public Button InfoButton;
		public Text BuyCost;
		public GameObject PrerequisiteBlock;
		public Text PrerequisiteText;
		public Image PrerequisiteIcon;
		public Text LevelText;
		public Slider LevelBar;
		public GameObject OwnedRing;
	}
}
