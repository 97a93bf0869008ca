/*
 * Buys the content shown in the ContentPreview while the button is held down for HoldTime seconds.
 * Each frame while pressed with enough Solarites, the hold time grows and fills the child image
 * "Timer"; with HoldTime 2, one second of holding fills it to 0.5. When the time is reached, a
 * ship is charged and upgraded, or a weapon, devastation or restoration is added to the save data.
 * The timer then restarts, so holding on repeats the purchase. Without enough Solarites, pressing
 * opens the Solarite tab, and releasing clears the timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseButton : Button
{
    public float HoldTime;
    private float CurrentPressedTime;
    private DataManager DataInstance;

    private ContentPreview PreviewInstance;

    private void Start()
    {
        PreviewInstance = FindObjectOfType<ContentPreview>();
    }

    private void Update()
    {
        if (IsPressed())
        {
            // The preview must exist in the scene when Start runs, because the button reads its
            // Type, Name and SufficientSolarite flag.
            if (PreviewInstance.SufficientSolarite)
            {
                CurrentPressedTime += Time.deltaTime;
                transform.Find("Timer").GetComponent<Image>().fillAmount = CurrentPressedTime / HoldTime;
                if (CurrentPressedTime >= HoldTime)
                {
                    if (PreviewInstance.Type == ContentType.Ships)
                    {
                        // The cost is read before UpgradeShip, at the CurrentLevel the preview shows.
                        DataManager.instance.ActiveSaveData.Solarites -= DataManager.instance.GetShipData(PreviewInstance.Name).UpgradeCost[DataManager.instance.GetShipData(PreviewInstance.Name).CurrentLevel];
                        DataManager.instance.ActiveSaveData.UpgradeShip(PreviewInstance.Name);
                    }
                    else
                    {
                        switch (PreviewInstance.Type)
                        {
                            case ContentType.Weapon:
                                DataManager.instance.ActiveSaveData.AddWeapon(PreviewInstance.Name);
                                break;
                            case ContentType.Devastation:
                                DataManager.instance.ActiveSaveData.AddDevastation(PreviewInstance.Name);
                                break;
                            case ContentType.Restoration:
                                DataManager.instance.ActiveSaveData.AddRestoration(PreviewInstance.Name);
                                break;
                        }
                    }
                    // The timer restarts without needing the button to be released, so another
                    // full HoldTime buys again.
                    CurrentPressedTime = 0;
                }
            }
            else
            {
                // Not enough Solarites: switches to the Category sublayer and selects the Solarite
                // tab there.
                MenuManager.instance.SublayerChange("Category");
                MenuManager.instance.GetSublayerObject("Category").GetComponentInChildren<TabNavigation>().OnTabPressed(GameObject.Find("SolariteTab"));
            }
        }
        else
        {
            transform.Find("Timer").GetComponent<Image>().fillAmount = 0;
            CurrentPressedTime = 0;
        }
    }
}
