/*
 * Builds the horizontal weapon shop row. On Start it creates one card per name in WeaponContents
 * as a child, offsets each card sideways through its pivot, and resizes this RectTransform to fit
 * the row. It keeps the created cards so UpdateWeaponShopContents can refresh them all. Other code
 * reaches it through a lazily found static instance.
 */
using UnityEngine;

public class WeaponShopContentManager : MonoBehaviour 
{
	public 				string[] 		WeaponContents;
	public 				GameObject 		WeaponContentPrefab;
	public 	GameObject 	WeaponConfirmationBox;
	public 	GameObject 	WeaponDescriptionBox;
	private WeaponShopContent[] WeaponShopComponents;

	private static WeaponShopContentManager _instance;

    //Initialization
    public static WeaponShopContentManager instance
    {
        get
        {
            if(_instance == null)
                _instance = FindObjectOfType<WeaponShopContentManager>();
            return _instance;
        }
    }
	
	void Start () 
	{
		CreateContents();
	}
	
	public void CreateContents()
	{
		// The pivot x steps by -1.2 per card (-0.2, -1.4, -2.6, ...), so with the same anchored
		// position each card sits 1.2 card widths further right than the one before.
		float pivotX = -0.2f;
		WeaponShopComponents = new WeaponShopContent[WeaponContents.Length];
		for(int i=0; i < WeaponContents.Length; i++)
		{
			GameObject newWeaponContent 			= Instantiate(WeaponContentPrefab, transform.position, Quaternion.identity);
			RectTransform cardRect					= newWeaponContent.GetComponent<RectTransform>();
			newWeaponContent.transform.SetParent(transform);
			cardRect.anchoredPosition				= new Vector2(-50f, cardRect.anchoredPosition.y);
			// Zeroing the vertical offsets puts the card's top and bottom edges exactly on its
			// anchors.
			cardRect.offsetMax						= new Vector2(cardRect.offsetMax.x, 0);
			cardRect.offsetMin						= new Vector2(cardRect.offsetMin.x, 0);
			cardRect.pivot							= new Vector2(pivotX, cardRect.pivot.y);
			pivotX									-= 1.2f; //Weapon Pivot, for some reason im making this hardcoded.


			WeaponShopComponents[i] 				= newWeaponContent.GetComponent<WeaponShopContent>();
			WeaponShopComponents[i].ContentName		= WeaponContents[i];
			// The card's own Start will call WeaponContentUpdate again; this call fills the card
			// right away.
			WeaponShopComponents[i].WeaponContentUpdate();
		}
		
		RectTransform managerRect					= this.GetComponent<RectTransform>();
		managerRect.sizeDelta						= new Vector2(GetContentSize(), managerRect.sizeDelta.y);
	}
	
	private float GetContentSize()
	{
		// The width is n cards of 213.85 plus n+1 gaps of 46.25; for 3 weapons that is 641.55 +
		// 185 = 826.55.
		float total	= WeaponContents.Length * 213.85f + (WeaponContents.Length + 1) * 46.25f;
		return total;
	}
	
	public void UpdateWeaponShopContents()
	{
		// WeaponShopComponents stays null until CreateContents has run in Start.
		for(int i=0; i < WeaponShopComponents.Length; i++)
		{
			WeaponShopComponents[i].WeaponContentUpdate();
		}
	}
}
