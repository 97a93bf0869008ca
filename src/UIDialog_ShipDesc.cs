/*
 * Shows a ship's sprite (from GetShipSprite(-1)), shop name and description in a dialog, with each
 * "@" in the description turned into a line break.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDialog_ShipDesc : MonoBehaviour
{
	public Image	RefUIShipIcon;
	public Text 	RefUIShipName;
	public Text 	RefUIShipDesc;
	
	public void ChangeContent(ItemUpgradeableData shipData)
	{
		this.RefUIShipIcon.sprite	= shipData.GetShipSprite(-1);
		this.RefUIShipName.text		= shipData.ShopName;
		string dataDesc				= shipData.ShopDescription;
		dataDesc					= dataDesc.Replace("@", "\n");
		this.RefUIShipDesc.text		= dataDesc;
	}
}
