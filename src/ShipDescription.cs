/*
 * Fills a ship detail dialog from the ship's data at its current level and handles closing it.
 * UpdateContent shows the title, description and portrait, plus the MaxHealth and Speed of that
 * level's PlayerShip prefab. Closing takes two calls. CloseDialog clears the Animator's Display
 * flag, and DisableDialog deactivates the object only if DisableTrigger has armed it first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipDescription : MonoBehaviour
{
    [System.Serializable]
    public class UIComponent
    {
        public Text ItemTitle;
        public Image Portrait;
        public Text HPValue, SpeedValue;
        public Text ItemDesc;
    }
    public UIComponent UIComponents;

    private ItemUpgradeableData Data;

    /// <summary>
    /// One-shot flag: DisableTrigger sets it, and DisableDialog clears it when it hides the object.
    /// </summary>
    private bool Disable;

    public void UpdateContent(string ContentName)
    {
        Data = DataManager.instance.GetShipData(ContentName);

        // Title
        UIComponents.ItemTitle.text = string.Format("{0} <color=#32BEE9ff>LV {1}</color>", Data.ShopName, Data.CurrentLevel);

        // Description
        UIComponents.ItemDesc.text = Data.ShopDescription;

        // Portrait
        UIComponents.Portrait.sprite = Data.GetShipSprite(Data.CurrentLevel);

        // HP
        UIComponents.HPValue.text = Data.GetGameObject(Data.CurrentLevel).GetComponent<PlayerShip>().MaxHealth.ToString("n",IntFormatter.SpaceSeparator());

        // SPEED
        UIComponents.SpeedValue.text = Data.GetGameObject(Data.CurrentLevel).GetComponent<PlayerShip>().Speed.ToString("n", IntFormatter.SpaceSeparator());
    }

    /// <summary>
    /// Does nothing unless DisableTrigger ran since the last hide.
    /// </summary>
    public void DisableDialog()
    {
        if(Disable)
        {
            Disable = false;
            gameObject.SetActive(false);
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
}
