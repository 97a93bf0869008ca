/*
 * Runs one weapon card in the shop. WeaponContentUpdate reads the weapon named ContentName and
 * shows one of three states. An owned weapon gets a highlighted portrait, "OWNED" and a disabled
 * buy button. An unowned weapon with an unmet prerequisite shows the required weapon and "LOCKED",
 * while a buyable one shows its cost, and both unowned states dim the portrait. Buy and Info open
 * the shared confirmation and description boxes held by WeaponShopContentManager and pass
 * ContentName to them.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponShopContent : MonoBehaviour 
{

	public 	UIComponent 	UIComponents;
	public 	string 			ContentName;
	
	private ItemData 		Data;
	
	void Start()
	{
		WeaponContentUpdate();
		ButtonInit();
	}

	public void WeaponContentUpdate()
	{
		Data = DataManager.instance.GetWeaponData(ContentName);
		UIComponents.Title.text				= Data.ShopName;
		UIComponents.Portrait.sprite		= Data.Icon;
		
        // This branch leaves BuyButton.interactable unchanged; only the owned branch sets it.
        if(!Data.IsUnlocked)
        {
            if(!Data.CheckPrerequisite())
            {
                UIComponents.PrerequisiteBlock.SetActive(true);
                UIComponents.PrerequisiteText.text = string.Format("REQUIRES \n{0}", DataManager.instance.GetWeaponData(Data.ItemPrerequisite).ShopName);
                UIComponents.PrerequisiteIcon.sprite = DataManager.instance.GetWeaponData(Data.ItemPrerequisite).Icon;
				UIComponents.BuyCost.text				= "LOCKED";
            }
            else
            {
                UIComponents.PrerequisiteBlock.SetActive(false);
				// The cost appears as a plain number, without the space separator the dialogs use.
				UIComponents.BuyCost.text				= string.Format("{0}", Data.UnlockCost);
            }

			UIComponents.Portrait.color			= new Color(0.3f,0.3f,0.3f,1f);			
        }
		else
		{
            UIComponents.PrerequisiteBlock.SetActive(false);
			UIComponents.Portrait.color			= new Color32(50,192,235,255);
			UIComponents.BuyCost.text			= "<color=#32BEE9ff>OWNED</color>";
			UIComponents.BuyButton.interactable = false;
		}
	}
	
	public void ButtonInit()
	{
		// Start calls this once; each call adds one more listener to each button.
		UIComponents.BuyButton.onClick.AddListener(	() => Buy() );
		UIComponents.InfoButton.onClick.AddListener(() => Info());
	}
	
	public void Buy()
	{
		GameObject BuyBox	= WeaponShopContentManager.instance.WeaponConfirmationBox;
		// The box is activated before it is filled and animated, since its own DisableDialog may
		// have deactivated it.
		BuyBox.SetActive(true);
		BuyBox.GetComponent<WeaponBuyConfirmation>().UpdateContent(ContentName);
		BuyBox.GetComponent<Animator>().SetBool("Display", true);
	}
	
	
	public void Info()
	{
		GameObject InfoBox	= WeaponShopContentManager.instance.WeaponDescriptionBox;
		InfoBox.SetActive(true);
		InfoBox.GetComponent<WeaponDescription>().UpdateContent(ContentName);
		InfoBox.GetComponent<Animator>().SetBool("Display", true);
	}
	
	[System.Serializable]
    public class UIComponent
    {
		public 	Text 		Title;					// Title
		public 	Image		Portrait;				// Picture
		
		public 	Button		BuyButton;
		public	Button 		InfoButton;
		
		public 	Text		BuyCost;				// Cost to buy, hide if purchased
        
        // Show the prerequisite, hide this if there's none
        public GameObject PrerequisiteBlock;
        public Text PrerequisiteText;
        public Image PrerequisiteIcon;
    }
}
