// Builds the mainmenu scene's store: tabs, ship/devastation/restoration boxes, preview, weapon shop, Solarite packs,
// the store's dialogs (2 purchase confirmation, 7 get more Solarite) and the Solarite counters.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The only state is the tabs field, so BuildLayer must run before BuildCounters. Until then tabs
/// is null, and after a second BuildLayer it holds the newer store's navigation.
/// </summary>
public static class MenuStore
{
    // The tabs of the store built last, for the Solarite counters of the same scene (built after it).
    private static TabNavigation tabs;

    /// <summary>
    /// The store layer's sublayers: Category (tabs and their panels; first, so the layer opens on it) and Preview.
    /// </summary>
    public static void BuildLayer(GameObject storeLayer)
    {
        GameObject shipBox, devastationBox, restorationBox, weaponCard;
        // The three box templates and the weapon card are built inside the Engine.Prefabs() scope,
        // apart from the scene objects below. The ContentManagers and the weapon shop get them
        // only as templates through ContentBoxPrefab and WeaponContentPrefab.
        using (Engine.Prefabs())
        {
            // Each box passes its colour on as ContentBox.ColorTheme. Only the ship box gets the
            // level text, level bar and owned ring; the other two get a prerequisite block (see
            // BoxPrefab).
            shipBox = BoxPrefab("ShipBox", ContentType.Ships, new Color32(52, 152, 219, 255));
            devastationBox = BoxPrefab("DevastationBox", ContentType.Devastation, new Color32(231, 76, 60, 255));
            restorationBox = BoxPrefab("RestorationBox", ContentType.Restoration, new Color32(46, 204, 113, 255));
            weaponCard = WeaponCardPrefab();
        }
        DataManager data = DataManager.instance;
        Transform sublayers = storeLayer.transform.Find("Sublayers");
        GameObject category = Sublayer("Category", sublayers);
        // The Preview sublayer's navigator names SubName "Category" instead, so going back from
        // the preview lands here.
        category.With<UI_MenuBackNavigator>(n => n.SwitchLayer = true);

        // Tabs in ShopCategories order: the first opens with the store, the last is the Solarite tab.
        Transform tabBar = Build.UI("Tabs", category.transform).transform;
        // This order must match the panels array further down, because ShopCategories pairs
        // tabObjects[i] with panels[i]. Reordering one array without the other would open the
        // wrong panel.
        GameObject[] tabObjects =
        {
            Tab("ShipTab", "SHIPS", ContentType.Ships, tabBar),
            Tab("WeaponTab", "WEAPONS", ContentType.Weapon, tabBar),
            Tab("DevastationTab", "DEVASTATIONS", ContentType.Devastation, tabBar),
            Tab("RestorationTab", "RESTORATIONS", ContentType.Restoration, tabBar),
            // No ContentType for Solarite packs: a value outside the enum shows no upgrade tag.
            Tab("SolariteTab", "SOLARITE", (ContentType)(-1), tabBar),
        };

        // Panels start hidden: TabNavigation shows the active one inside the scroll view.
        ScrollRect scroll = Build.UI("Scroll", category.transform).With<ScrollRect>();
        // Every panel is built inactive by Panel and parented under the scroll view.
        GameObject ships = Panel("ShipContents", scroll.transform);
        ships.With<ContentManager>(m =>
        {
            m.Type = ContentType.Ships;
            m.ContentBoxPrefab = shipBox;
            // ShipContents carries the item names for every ContentManager, not only ships. Here
            // it gets one name per entry of DataManager.ShipsList, in list order.
            m.ShipContents = data.ShipsList.Select(s => s.ShipName).ToArray();
        });
        // The weapons panel gets no ContentManager. It is configured further down with a
        // WeaponShopContentManager, after the Solarite panel exists.
        GameObject weapons = Panel("WeaponContents", scroll.transform);
        GameObject devastations = Panel("DevastationContents", scroll.transform);
        devastations.With<ContentManager>(m =>
        {
            m.Type = ContentType.Devastation;
            m.ContentBoxPrefab = devastationBox;
            m.ShipContents = data.DevastationsList.Select(d => d.ItemName).ToArray();
        });
        GameObject restorations = Panel("RestorationContents", scroll.transform);
        restorations.With<ContentManager>(m =>
        {
            m.Type = ContentType.Restoration;
            m.ContentBoxPrefab = restorationBox;
            m.ShipContents = data.RestorationsList.Select(r => r.ItemName).ToArray();
        });
        GameObject solarites = Panel("SolariteContents", scroll.transform);
        // The Solarite panel gets a CashShop instead of a ContentManager (see CashShopPanel).
        CashShopPanel(solarites);

        // The weapon shop's own buy and info boxes, beside the panels.
        weapons.With<WeaponShopContentManager>(m =>
        {
            // The weapon names come from DataManager.WeaponsList, in list order, and the cards are
            // stamped from weaponCard.
            m.WeaponContents = data.WeaponsList.Select(w => w.ItemName).ToArray();
            m.WeaponContentPrefab = weaponCard;
            // Both boxes are parented to the Category sublayer, not to the weapons panel, so
            // hiding the panel on a tab change leaves them in place. Both start inactive (see
            // Box).
            m.WeaponConfirmationBox = WeaponConfirmationBox(category.transform);
            m.WeaponDescriptionBox = WeaponDescriptionBox(category.transform);
        });

        GameObject[] panels = { ships, weapons, devastations, restorations, solarites };
        TabNavigation navigation = category.With<TabNavigation>(n =>
        {
            n.ScrollRect = scroll;
            // Select's index overload builds the pairs. Entry 0 is ShipTab with ships, and entry 4
            // is SolariteTab with solarites.
            n.ShopCategories = tabObjects.Select((t, i) => new TabNavigation.ShopCategory { Tab = t, Content = panels[i] }).ToArray();
        });
        // The toggles are gathered once, before the listeners, so every click walks the same five
        // components.
        StoreTabToggle[] toggles = tabObjects.Select(t => t.GetComponent<StoreTabToggle>()).ToArray();
        // Since C# 5 the foreach variable is fresh on each pass, so each listener captures its own
        // tab.
        foreach (GameObject tab in tabObjects)
        {
            tab.GetComponent<Button>().onClick.AddListener(() =>
            {
                // The active panel is switched first, then its scroll position is reset.
                navigation.OnTabPressed(tab);
                navigation.ResetScroll();
                foreach (StoreTabToggle toggle in toggles)
                {
                    // Only the pressed tab is toggled on. Pressing WeaponTab calls Toggle(true) on
                    // it and Toggle(false) on the other four.
                    toggle.Toggle(toggle.gameObject == tab);
                }
            });
        }

        // The navigation is stored for BuildCounters, which runs later for the same scene.
        tabs = navigation;
        Preview(sublayers);

        // The store's header: a way back to the play layer, and the Solarites. The counter has no more button (the
        // Solarite tab is beside it); its text is also the CoinsCounter's, which the weapon shop refreshes (the
        // purchase dialog refreshes SolariteCounters).
        Transform header = storeLayer.transform.Find("Header");
        Build.Button("PlayButton", header, () => MenuManager.instance.LayerChange("PlayLayer"), "PLAY");
        // The same Text is the UIValue of the SolariteCounter and the text the CoinsCounter
        // belongs to. This counter is given no UIMoreButton and no TabComp.
        Text counter = Build.Text("SolariteCounter", header, "0");
        counter.gameObject.With<SolariteCounter>(c => c.UIValue = counter);
        counter.gameObject.With<CoinsCounter>();
    }

    /// <summary>
    /// A Solarite counter whose more button opens the store's Solarite tab (call after BuildLayer). The CoinsCounter
    /// is in the store's header: the weapon shop refreshes it through CoinsCounter.instance, found while active.
    /// </summary>
    public static void BuildCounters(Transform parent)
    {
        // The counter starts at "0" until SolariteCounter fills it.
        Text value = Build.Text("SolariteCounter", parent, "0");
        // The more button is built with no click handler here. It is handed to SolariteCounter as
        // UIMoreButton, together with the stored tabs.
        Button more = Build.Button("MoreButton", value.transform, null, "+");
        value.gameObject.With<SolariteCounter>(c =>
        {
            c.UIValue = value;
            c.UIMoreButton = more;
            // This reads tabs at call time. Called before BuildLayer, TabComp is null.
            c.TabComp = tabs;
        });
    }

    /// <summary>
    /// Dialog 2 (purchase confirmation) and dialog 7 (get more Solarite: the Solarite tab or a rewarded video).
    /// </summary>
    public static void BuildDialogs(Transform parent, GameObject[] customDialogs)
    {
        // Dialog builds the panel inactive, with a CanvasGroup and a title text.
        GameObject confirm = Dialog("PurchaseDialog", parent, "CONFIRM PURCHASE");
        confirm.With<UIDialog_PurchaseConfirmation>(d =>
        {
            d.UIItemIcon = Build.Image("Icon", confirm.transform);
            d.UIItemName = Build.Text("ItemName", confirm.transform);
            d.UICostValue = Build.Text("Cost", confirm.transform);
            // The BUY button gets no click handler here. It is handed to
            // UIDialog_PurchaseConfirmation as UIConfirmButton.
            d.UIConfirmButton = Build.Button("ConfirmButton", confirm.transform, null, "BUY");
        });
        Build.Button("CancelButton", confirm.transform, () => MenuManager.instance.CloseDialogBox(), "CANCEL");
        // The fixed indexes 2 and 7 require customDialogs to hold at least eight slots; a shorter
        // array throws IndexOutOfRangeException here or at index 7.
        customDialogs[2] = confirm;

        GameObject more = Dialog("GetSolariteDialog", parent, "NOT ENOUGH SOLARITE");
        // Opens the Solarite tab while the dialog still holds navigation open, then closes.
        Build.Button("BuySolariteButton", more.transform, () =>
        {
            MenuManager.instance.ChangeToStoreTab(true);
            MenuManager.instance.CloseDialogBox();
        }, "BUY SOLARITE");
        // The free button has no handler or label text here. It and its Label go to
        // UIDialog_FreeSolariteDialog as RefUIDoAgain and RefUIDoAgainText.
        Button free = Build.Button("FreeSolariteButton", more.transform);
        Text freeText = Build.Text("Label", free.transform);
        more.With<UIDialog_FreeSolariteDialog>(d =>
        {
            d.RefUIDoAgain = free;
            d.RefUIDoAgainText = freeText;
        });
        Build.Button("CloseButton", more.transform, () => MenuManager.instance.CloseDialogBox(), "CLOSE");
        customDialogs[7] = more;
    }

    /// <summary>
    /// A sublayer stays active and gets a CanvasGroup. Panels, boxes and dialogs are instead built
    /// inactive.
    /// </summary>
    private static GameObject Sublayer(string name, Transform parent)
    {
        GameObject sublayer = Build.UI(name, parent);
        sublayer.With<CanvasGroup>();
        return sublayer;
    }

    private static GameObject Panel(string name, Transform parent)
    {
        GameObject panel = Build.UI(name, parent);
        // Hidden at build, so TabNavigation decides which panel shows.
        panel.SetActive(false);
        return panel;
    }

    /// <summary>
    /// Each tab is a button with a name text, a background and an "UPGRADE" tag, all handed to
    /// TabAnimator together with the tab's ContentType.
    /// </summary>
    private static GameObject Tab(string name, string label, ContentType type, Transform parent)
    {
        GameObject tab = Build.Button(name, parent).gameObject;
        Text header = Build.Text("Name", tab.transform, label);
        RectTransform background = Build.Image("Background", tab.transform).rectTransform;
        GameObject upgradeTag = Build.Text("UpgradeTag", tab.transform, "UPGRADE").gameObject;
        tab.With<TabAnimator>(a =>
        {
            a.HeaderName = header;
            a.HeaderBG = background;
            a.UpgradeTag = upgradeTag;
            a.Type = type;
        });
        tab.With<Animator>();
        // StartValue is true only for the Ships type. ShipTab therefore starts toggled on,
        // matching ShipContents as the first category.
        tab.With<StoreTabToggle>(t => t.StartValue = type == ContentType.Ships);
        return tab;
    }

    // A store box: ships show level and bar, power-ups a prerequisite block; both open the Preview sublayer.
    private static GameObject BoxPrefab(string name, ContentType type, Color32 theme)
    {
        // This is built with no parent, so it is a root template that ContentManager copies from.
        GameObject box = Build.UI(name);
        var ui = new ContentBox.UIComponent
        {
            Title = Build.Text("Title", box.transform),
            Portrait = Build.Image("Portrait", box.transform),
            BuyButton = Build.Button("BuyButton", box.transform),
            InfoButton = Build.Button("InfoButton", box.transform, null, "INFO"),
        };
        // The cost text is a child of the buy button.
        ui.BuyCost = Build.Text("Cost", ui.BuyButton.transform);
        if (type == ContentType.Ships)
        {
            ui.LevelText = Build.Text("Level", box.transform);
            ui.LevelBar = Build.UI("LevelBar", box.transform).With<Slider>();
            ui.OwnedRing = Build.Image("OwnedRing", box.transform).gameObject;
        }
        else
        {
            ui.PrerequisiteBlock = Build.UI("Prerequisite", box.transform);
            ui.PrerequisiteText = Build.Text("Text", ui.PrerequisiteBlock.transform);
            ui.PrerequisiteIcon = Build.Image("Icon", ui.PrerequisiteBlock.transform);
        }
        box.With<ContentBox>(b =>
        {
            b.Type = type;
            b.UIComponents = ui;
            b.ColorTheme = theme;
            // This must equal the name given to the Preview sublayer, or the boxes' INFO and buy
            // paths open nothing.
            b.SublayerName = "Preview";
        });
        return box;
    }

    // The preview: one item's details; its buy button is the hold-to-buy PurchaseButton.
    private static void Preview(Transform sublayers)
    {
        GameObject preview = Sublayer("Preview", sublayers);
        preview.With<UI_MenuBackNavigator>(n => n.SubName = "Category");
        var ui = new ContentPreview.UIComponent { ItemTitle = Build.Text("Title", preview.transform) };
        ScrollRect scroll = Build.UI("DescriptionScroll", preview.transform).With<ScrollRect>();
        ui.ItemDesc = Build.Text("Description", scroll.transform);
        ui.ItemIcon = Build.Image("Icon", preview.transform);

        GameObject buy = Build.UI("PurchaseButton", preview.transform);
        // The Image is added before PurchaseButton so that the button's image field can point at
        // it.
        Image image = buy.With<Image>(i => i.sprite = Build.Sprite("PurchaseButton"));
        ui.BuyButton = buy.With<PurchaseButton>(b =>
        {
            b.image = image;
            // With HoldTime 1, the button is held for a second to buy.
            b.HoldTime = 1;
        });
        buy.With<ColorSequencer>(c =>
        {
            c.TargetColor = Color.white;
            c.CycleTimeMin = 0.6f;
            // Min and max are equal, so the colour cycle always takes 0.6 s.
            c.CycleTimeMax = 0.6f;
        });
        // The timer image starts empty (fillAmount 0).
        Build.Image("Timer", buy.transform).fillAmount = 0;
        ui.BuyCost = Build.Text("Cost", buy.transform);
        ui.BuyInfo = Build.Text("Info", buy.transform);
        Build.Button("BackButton", preview.transform, () => MenuManager.instance.SublayerChange("Category"), "BACK");
        // Opens an owned ship's info box (built last, over the preview).
        Build.Button("ShipInfoButton", preview.transform, () =>
        {
            // ContentPreview is looked up at click time. It is added further down, after this
            // button, so a lookup at build time would find nothing.
            ContentPreview shown = preview.GetComponent<ContentPreview>();
            // CurrentLevel > 0 stands for an owned ship. A ship at level 0, or any other item
            // type, makes the button do nothing.
            if (shown.Type == ContentType.Ships && DataManager.instance.GetShipData(shown.Name).CurrentLevel > 0)
            {
                GameObject box = preview.transform.Find("ShipInfoBox").gameObject;
                // The box is built inactive, so it is activated before UpdateContent runs and
                // before Display starts its Animator.
                box.SetActive(true);
                box.GetComponent<ShipDescription>().UpdateContent(shown.Name);
                // Display true shows the box. Setting it false later runs Box's reactions, which
                // hide it again.
                box.GetComponent<Animator>().SetBool("Display", true);
            }
        }, "SHIP INFO");

        preview.With<ContentPreview>(p =>
        {
            p.UIComponents = ui;
            p.ScrollRectComponent = scroll;
        });
        // The box is created as a child named "ShipInfoBox", which is the name the
        // ShipInfoButton's Find looks up.
        ShipDescriptionBox(preview.transform);
    }

    /// <summary>
    /// This has the same layout as the power-up boxes (title, portrait, buy with cost, info,
    /// prerequisite), but uses WeaponShopContent and has no colour or sublayer.
    /// </summary>
    private static GameObject WeaponCardPrefab()
    {
        GameObject card = Build.UI("WeaponCard");
        var ui = new WeaponShopContent.UIComponent
        {
            Title = Build.Text("Title", card.transform),
            Portrait = Build.Image("Portrait", card.transform),
            BuyButton = Build.Button("BuyButton", card.transform),
            InfoButton = Build.Button("InfoButton", card.transform, null, "INFO"),
            PrerequisiteBlock = Build.UI("Prerequisite", card.transform),
        };
        ui.BuyCost = Build.Text("Cost", ui.BuyButton.transform);
        ui.PrerequisiteText = Build.Text("Text", ui.PrerequisiteBlock.transform);
        ui.PrerequisiteIcon = Build.Image("Icon", ui.PrerequisiteBlock.transform);
        card.With<WeaponShopContent>(c => c.UIComponents = ui);
        return card;
    }

    // The weapon shop's buy box: its Animator's clips are stood in by reactions (see Box).
    private static GameObject WeaponConfirmationBox(Transform parent)
    {
        GameObject box = Box("WeaponBuyBox", parent);
        var ui = new WeaponBuyConfirmation.UIComponent
        {
            ItemTitle = Build.Text("Title", box.transform),
            Portrait = Build.Image("Portrait", box.transform),
            ItemDesc = Build.Text("Description", box.transform),
            CoinsOwned = Build.Text("Owned", box.transform),
            BuyCost = Build.Text("Cost", box.transform),
        };
        // The component is created before the buttons so that its ConfirmPurchase and CloseDialog
        // can be passed as their click handlers.
        WeaponBuyConfirmation confirmation = box.With<WeaponBuyConfirmation>(c => c.UIComponents = ui);
        ui.BuyButton = Build.Button("ConfirmButton", box.transform, confirmation.ConfirmPurchase, "BUY");
        Build.Button("CloseButton", box.transform, confirmation.CloseDialog, "CLOSE");
        // The confirm clip refreshes the cards and the coins, then closes the box.
        Animator animator = box.GetComponent<Animator>();
        // Both reactions sit on the "Confirm" state at the same 0.3 s delay.
        animator.AddReaction("Confirm", "RefreshContents", 0.3f);
        animator.AddReaction("Confirm", "CloseDialog", 0.3f);
        return box;
    }

    private static GameObject WeaponDescriptionBox(Transform parent)
    {
        GameObject box = Box("WeaponInfoBox", parent);
        var ui = new WeaponDescription.UIComponent
        {
            ItemTitle = Build.Text("Title", box.transform),
            Portrait = Build.Image("Portrait", box.transform),
            ItemDesc = Build.Text("Description", box.transform),
        };
        // Like the buy box, only a close button is wired; the texts and portrait go to
        // WeaponDescription.
        WeaponDescription description = box.With<WeaponDescription>(d => d.UIComponents = ui);
        Build.Button("CloseButton", box.transform, description.CloseDialog, "CLOSE");
        return box;
    }

    private static void ShipDescriptionBox(Transform parent)
    {
        GameObject box = Box("ShipInfoBox", parent);
        var ui = new ShipDescription.UIComponent
        {
            ItemTitle = Build.Text("Title", box.transform),
            Portrait = Build.Image("Portrait", box.transform),
            HPValue = Build.Text("HP", box.transform),
            SpeedValue = Build.Text("Speed", box.transform),
            ItemDesc = Build.Text("Description", box.transform),
        };
        ShipDescription description = box.With<ShipDescription>(d => d.UIComponents = ui);
        // Close goes through ShipDescription.CloseDialog.
        Build.Button("CloseButton", box.transform, description.CloseDialog, "CLOSE");
    }

    // A box shown by its Animator's "Display" bool: the closing clip arms DisableTrigger, then hides it by DisableDialog.
    private static GameObject Box(string name, Transform parent)
    {
        GameObject box = Build.UI(name, parent);
        // The box starts hidden. Whoever shows it must activate it before setting Display, as
        // ShipInfoButton does.
        box.SetActive(false);
        Animator animator = box.With<Animator>();
        // When Display turns false, DisableTrigger fires at once and DisableDialog 0.3 s later,
        // hiding the box after the closing clip.
        animator.AddReaction("Display", false, "DisableTrigger", 0f);
        animator.AddReaction("Display", false, "DisableDialog", 0.3f);
        return box;
    }

    // The Solarite tab's panel: CashShop lists the billing products in ItemBoxes (0: remove ads).
    private static void CashShopPanel(GameObject panel)
    {
        // The locker and its reason text ("CONNECTING TO THE STORE...") are handed to CashShop as
        // UIRefShopLocker and UIRefShopLockerReason.
        GameObject locker = Build.UI("ShopLocker", panel.transform);
        Text reason = Build.Text("Reason", locker.transform, "CONNECTING TO THE STORE...");
        // The remove-ads item must stay at index 0, because the "ADS REMOVED" locker is attached
        // to boxes[0]. It is also the only one built as CashShop_ItemMenuNotConsumeable.
        var boxes = new List<CashShop_ItemMenu>
        {
            CashItem<CashShop_ItemMenuNotConsumeable>("RemoveAds", "remove_ads", "REMOVE ADS + 50 000 SOLARITES", panel.transform),
            CashItem<CashShop_ItemMenu>("Solarite5000", "solarite_5000", "10 000 SOLARITES", panel.transform),
            CashItem<CashShop_ItemMenu>("Solarite26500", "solarite_26500", "52 500 SOLARITES", panel.transform),
            CashItem<CashShop_ItemMenu>("Solarite55000", "solarite_55000", "110 000 SOLARITES", panel.transform),
            CashItem<CashShop_ItemMenu>("Solarite600000", "solarite_600000", "1 200 000 SOLARITES", panel.transform),
        };
        GameObject adsLocker = Build.Text("AdsLocker", boxes[0].transform, "ADS REMOVED").gameObject;
        // The ads locker starts hidden and is handed to CashShop as UIRefAdsLocker.
        adsLocker.SetActive(false);
        panel.With<CashShop>(c =>
        {
            c.ItemBoxes = boxes.ToArray();
            c.UIRefShopLocker = locker;
            c.UIRefShopLockerReason = reason;
            c.UIRefAdsLocker = adsLocker;
        });
    }

    /// <summary>
    /// The constraint lets the result come back as the base type, so the consumable and
    /// non-consumable items share one list. The billing id is set as ItemID, while the label is
    /// only the button text.
    /// </summary>
    private static CashShop_ItemMenu CashItem<T>(string name, string id, string label, Transform parent) where T : CashShop_ItemMenu
    {
        Button button = Build.Button(name, parent, null, label);
        // The price text starts empty and is a child of the purchase button, passed as UIRefPrice.
        Text price = Build.Text("Price", button.transform);
        return button.gameObject.With<T>(m =>
        {
            m.ItemID = id;
            m.UIRefPurchaseButton = button;
            m.UIRefPrice = price;
        });
    }

    private static GameObject Dialog(string name, Transform parent, string title)
    {
        GameObject dialog = Build.UI(name, parent);
        dialog.SetActive(false);
        dialog.With<CanvasGroup>();
        // Each dialog's title is its first text child, with the content added after it by
        // BuildDialogs.
        Build.Text("Title", dialog.transform, title);
        return dialog;
    }
}
