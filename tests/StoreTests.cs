// Job tests for the store (boxes, purchases, hold-to-buy upgrades, the ship info box, Solarite packs, free Solarites, the counter's more button) and rule
// tests for the branches they rest on (locked or open item, prerequisite, too few Solarites).
using System;
using System.Reflection;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Every test begins with Launch, which starts from a new data directory in the main menu, then
/// clicks through the store as a player would. Relaunch restarts on the same directory, so what it
/// returns is only what the earlier session wrote to disk.
/// </summary>
public class StoreTests : EngineTest
{
    // A first launch with that many Solarites, in the main menu.
    private static string Launch(int solarites)
    {
        // CashShop keeps its billing controller in a static across scenes; a new process starts without one.
        typeof(CashShop).GetField("_controller", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        string dir = NewDataDir();
        Host.Start(dir);
        Host.Wait(5);
        // The balance is set after the wait, so the first launch's default save is already in
        // place; Launch itself writes nothing to disk.
        DataManager.instance.ActiveSaveData.Solarites = solarites;
        return dir;
    }

    private static SaveData Relaunch(string dir)
    {
        Host.Start(dir);
        Host.Wait(5);
        return DataManager.instance.ActiveSaveData;
    }

    [Fact]
    public void StoreSellsPowerUpsShipsAndWeapons()
    {
        // 9000 covers Time Warp's 2500 (leaving 6500) and still pays for the ship and the weapon
        // bought later.
        string dir = Launch(9000);
        Click("StoreButton");
        Assert.Contains("Tabs/DevastationTab/UpgradeTag: UPGRADE", Host.Show());

        // Devastations: Time Warp is open, Decoy Drone requires it.
        Click("DevastationTab");
        string shown = Host.Show();
        Assert.Contains("DevastationBox(Clone)/Prerequisite/Text: <size=28>REQUIRES Devastation</size>\nTIME WARP", shown);
        Assert.Contains("DevastationBox(Clone)/BuyButton/Cost: LOCKED", shown);
        // BuyButton#3 on this tab opens the Time Warp preview, and its PurchaseButton opens the
        // confirm dialog.
        Click("BuyButton#3");
        Assert.Contains("Preview/Title: TIME WARP", Host.Show());
        Click("PurchaseButton");
        Assert.Contains("PurchaseDialog/Cost: 2 500", Host.Show());
        Click("ConfirmButton");
        shown = Host.Show();
        // 9000 - 2500 = 6500, shown with space grouping. The Decoy Drone box stops showing LOCKED
        // and now shows its price of 4000, because its prerequisite is owned.
        Assert.Contains("StoreLayer/Header/SolariteCounter: 6 500", shown);
        Assert.Contains("DevastationBox(Clone)/BuyButton/Cost: 4000", shown);
        Host.Key(KeyCode.Escape);
        // The extra second after Escape lets the store settle before the next tab is clicked.
        Host.Wait(1);

        // Hold-to-buy on a ship: Kittan is bought at level 1.
        Click("ShipTab");
        Click("BuyButton#2");
        // A 1.2 s hold completes hold-to-buy, unlike the 0.2 s hold in the last test.
        Host.Hold("PurchaseButton", 1.2f);
        Assert.Equal(1, DataManager.instance.GetShipData("Kittan").CurrentLevel);

        // The weapon shop's own box.
        Click("BackButton");
        Click("WeaponTab");
        Click("BuyButton#4");
        Assert.Contains("WeaponBuyBox/Title: CHAIN LIGHTNING", Host.Show());
        Click("ConfirmButton");
        // After Confirm the card shows OWNED and the buy box is gone.
        Assert.Contains("WeaponCard(Clone)/BuyButton/Cost: <color=#32BEE9ff>OWNED</color>", Host.Show());
        Assert.DoesNotContain("WeaponBuyBox", Host.Show());

        // The relaunch shows that both purchases were written to disk.
        SaveData save = Relaunch(dir);
        Assert.Contains("TimeWarp", save.Devastations);
        Assert.Contains("ChainLightning", save.Weapons);
    }

    [Fact]
    public void HoldToBuyChargesTheShownShipUpgradePrice()
    {
        Launch(6000);
        Click("StoreButton");
        Click("ShipTab");
        Click("BuyButton#1");
        // 6000 - 1500 = 4500; then 4500 - 4000 = 500 after the upgrade to level 3, so each hold
        // charges exactly the price the preview showed.
        Assert.Contains("Preview/PurchaseButton/Cost: 1 500", Host.Show());
        Host.Hold("PurchaseButton", 1.2f);
        Assert.Equal(4500, DataManager.instance.ActiveSaveData.Solarites);

        // The last upgrade, LV 2 to 3.
        Click("BackButton");
        Click("BuyButton#1");
        Assert.Contains("Preview/PurchaseButton/Cost: 4 000", Host.Show());
        Host.Hold("PurchaseButton", 1.2f);
        Assert.Equal(500, DataManager.instance.ActiveSaveData.Solarites);
        Assert.Equal(3, DataManager.instance.GetShipData("RedFalcon").CurrentLevel);
    }

    [Fact]
    public void ShipInfoBoxShowsAnOwnedShipAtItsLevel()
    {
        Launch(0);
        // UpgradeShip raises RedFalcon to level 2 without charging anything, since the balance is
        // 0.
        DataManager.instance.ActiveSaveData.UpgradeShip("RedFalcon");
        Click("StoreButton");
        Click("InfoButton#1");
        Click("ShipInfoButton");
        // The expected HP and Speed come from the level-2 ship object, formatted with "n" and a
        // space separator, the same way the box shows them.
        PlayerShip ship = DataManager.instance.GetShipData("RedFalcon").GetGameObject(2).GetComponent<PlayerShip>();
        string shown = Host.Show();
        Assert.Contains("ShipInfoBox/Title: RED FALCON <color=#32BEE9ff>LV 2</color>", shown);
        Assert.Contains("ShipInfoBox/HP: " + ship.MaxHealth.ToString("n", IntFormatter.SpaceSeparator()), shown);
        Assert.Contains("ShipInfoBox/Speed: " + ship.Speed.ToString("n", IntFormatter.SpaceSeparator()), shown);
        Click("CloseButton");
        Assert.DoesNotContain("ShipInfoBox", Host.Show());
    }

    [Fact]
    public void SolaritePacksArePaidOnlyWhenTheBillingApproves()
    {
        string dir = Launch(100);
        Click("StoreButton");
        Click("SolariteTab");
        string shown = Host.Show();
        Assert.Contains("SolariteContents/RemoveAds/Price: price unknown", shown);
        // The pack named Solarite600000 shows 1 200 000 on its label; the test checks the label as
        // shown.
        Assert.Contains("SolariteContents/Solarite600000/Label: 1 200 000 SOLARITES", shown);

        Click("Solarite5000");
        // Without an approval from the billing, the click adds nothing.
        Assert.Equal(100, DataManager.instance.ActiveSaveData.Solarites);

        // An approval is set before each of the two purchases. The counter reads 60 100
        // afterwards, so the Solarite5000 pack added 60 000 to the 100.
        UnityPurchasing.ApproveNextPurchase();
        Click("Solarite5000");
        UnityPurchasing.ApproveNextPurchase();
        Click("RemoveAds");
        shown = Host.Show();
        Assert.Contains("StoreLayer/Header/SolariteCounter: 60 100", shown);
        Assert.Contains("RemoveAds/AdsLocker: ADS REMOVED", shown);
        // Once bought, the RemoveAds entry is switched off, and PurchasedAds survives the
        // relaunch.
        Assert.Contains("[Canvas/StoreLayer/Sublayers/Category/Scroll/SolariteContents/RemoveAds] (off)", shown);

        SaveData save = Relaunch(dir);
        Assert.Equal(60100, save.Solarites);
        Assert.True(save.PurchasedAds);
    }

    [Fact]
    public void FreeSolaritesNeedALoadedRewardedVideo()
    {
        Launch(100);
        Click("StoreButton");
        Click("BuyButton#2");
        Click("PurchaseButton");
        // The free button stays off while no rewarded video is loaded, and clicking it leaves the
        // balance at 100.
        Assert.Contains("[Canvas/Dialogs/GetSolariteDialog/FreeSolariteButton] (off)", Host.Show());
        Click("FreeSolariteButton");
        Assert.Equal(100, DataManager.instance.ActiveSaveData.Solarites);

        Click("CloseButton");
        // The video is marked loaded and the dialog is reopened; one claim adds FreeSolariteValue,
        // after which the button reports it is unavailable.
        Appodeal.SetLoaded(Appodeal.REWARDED_VIDEO, true);
        Click("PurchaseButton");
        Assert.Contains("FreeSolariteButton/Label: ANOTHER ONE FOR FREE SOLARITES?", Host.Show());
        Click("FreeSolariteButton");
        Assert.Equal(100 + GameManager.instance.FreeSolariteValue, DataManager.instance.ActiveSaveData.Solarites);
        Assert.Contains("FreeSolariteButton/Label: UNAVAILABLE! Check back later!", Host.Show());
    }

    [Fact]
    public void MoreButtonOpensTheSolariteTab()
    {
        Launch(100);
        Click("PlayButton");
        // MoreButton, reached from the play layer, switches straight to StoreLayer with the
        // Solarite contents showing.
        Click("MoreButton");
        Assert.Equal("StoreLayer", MenuManager.instance.ActiveLayer.LayerObject.name);
        Assert.Contains("SolariteContents/Solarite5000/Label", Host.Show());

        // The power-up selector's shop button opens the store's categories, also when the store was left on a preview.
        Click("ShipTab");
        // The store is left on a preview; ShopButton must still open the Category sublayer, not
        // that preview.
        Click("InfoButton#1");
        Click("PlayButton");
        Click("SurvivalTab");
        Click("ChangeDevastationButton");
        Click("ShopButton");
        Assert.Equal("Category", MenuManager.instance.ActiveLayer.ActiveSublayer.name);
        Assert.Contains("Category/Tabs/ShipTab", Host.Show());
    }

    [Fact]
    public void PrerequisiteIsOwnedInAnyList()
    {
        Launch(0);
        ItemData drone = DataManager.instance.GetDevastationData("DecoyDrone");
        // Decoy Drone fails its prerequisite until TimeWarp is added to the devastations, while
        // TimeWarp passes from the start.
        Assert.False(drone.CheckPrerequisite());
        Assert.True(DataManager.instance.GetDevastationData("TimeWarp").CheckPrerequisite());
        DataManager.instance.ActiveSaveData.AddDevastation("TimeWarp");
        Assert.True(drone.CheckPrerequisite());
    }

    [Fact]
    public void LockedOpenAndOwnedBoxes()
    {
        Launch(3000);
        Click("StoreButton");
        Click("DevastationTab");
        ContentBox[] boxes = UnityEngine.Object.FindObjectsOfType<ContentBox>();
        string Cost(string name) => Array.Find(boxes, b => b.ContentName == name).UIComponents.BuyCost.text;
        bool Buyable(string name) => Array.Find(boxes, b => b.ContentName == name).UIComponents.BuyButton.interactable;
        // The three box states: PlasmaBurst is owned from the start, TimeWarp is open at its
        // price, and DecoyDrone is locked; only the open one can be clicked.
        Assert.Equal(("OWNED", false), (Cost("PlasmaBurst"), Buyable("PlasmaBurst")));
        Assert.Equal(("2500", true), (Cost("TimeWarp"), Buyable("TimeWarp")));
        Assert.Equal(("LOCKED", false), (Cost("DecoyDrone"), Buyable("DecoyDrone")));
        // With 3000, TimeWarp is the devastation returned as affordable.
        Assert.Same(DataManager.instance.GetDevastationData("TimeWarp"), DataManager.instance.GetAffordableDevastatorData());

        // Boxes and weapon cards keep their prefab's width (100), and the panel fits its boxes 250 apart.
        Assert.All(boxes, b => Assert.Equal(100, b.GetComponent<RectTransform>().sizeDelta.x));
        // The panel's width is boxes * 250 - 150; four boxes, for example, give 1000 - 150 = 850.
        Assert.Equal(boxes.Length * 250 - 150, Host.Find<ContentManager>("DevastationContents").GetComponent<RectTransform>().sizeDelta.x);
        Click("WeaponTab");
        Assert.All(UnityEngine.Object.FindObjectsOfType<WeaponShopContent>(), c => Assert.Equal(100, c.GetComponent<RectTransform>().sizeDelta.x));
    }

    [Fact]
    public void TooFewSolaritesOpenTheGetMoreDialog()
    {
        Launch(2000);
        Click("StoreButton");
        Click("DevastationTab");
        Click("BuyButton#3");
        ContentPreview preview = UnityEngine.Object.FindObjectOfType<ContentPreview>();
        // 2000 is below Time Warp's 2500, so the preview is insufficient and no devastation counts
        // as affordable.
        Assert.False(preview.SufficientSolarite);
        Assert.Equal("GET MORE SOLARITE", preview.UIComponents.BuyInfo.text);
        Assert.Null(DataManager.instance.GetAffordableDevastatorData());

        // Holding the buy button opens the Solarite tab; tapping it opens dialog 7.
        Host.Hold("PurchaseButton", 0.2f);
        Host.Wait(1);
        Assert.Contains("SolariteContents/Solarite5000/Label", Host.Show());
        Click("DevastationTab");
        Click("BuyButton#3");
        Click("PurchaseButton");
        // A tap opens dialog 7, whose BuySolariteButton leads to the Solarite tab without spending
        // anything.
        Assert.Same(MenuManager.instance.CustomDialogBoxes[7], MenuManager.instance.currentDialogBox);
        Click("BuySolariteButton");
        Assert.Contains("SolariteContents/Solarite5000/Label", Host.Show());
        Assert.Equal(2000, DataManager.instance.ActiveSaveData.Solarites);
    }
}
