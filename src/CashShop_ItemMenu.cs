/*
 * Holds one shop entry's purchase button, price label and product ID, which CashShop reads.
 */
using UnityEngine.UI;
using UnityEngine;

public class CashShop_ItemMenu : MonoBehaviour {
    #region Member Variables
    public Button UIRefPurchaseButton;
    public Text UIRefPrice;
    public string ItemID;
    #endregion
}
