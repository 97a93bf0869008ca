// Builds the mainmenu scene: MenuManager's layers (MainMenu, PlayLayer, StoreLayer), mission select and preview,
// survival list, the dialogs (generic, image, exit, power-up selector, ship description, ship selector) and their prefabs.
using UnityEngine;
using UnityEngine.UI;
// The shared builder helpers (this class's Build method hides the Build class).
using Make = Build;

public static class MainMenuScene
{
    // The custom dialog Escape opens on the first screens: quit the game?
    private const int ExitDialogID = 1;

    public static void Build()
    {
        GameObject chapterBox, missionBox, shipBox, puBox, survivalRow;
        using (Engine.Prefabs())
        {
            chapterBox = ChapterBoxPrefab();
            missionBox = MissionBoxPrefab();
            shipBox = ShipBoxPrefab();
            puBox = PUBoxPrefab();
            survivalRow = SurvivalRowPrefab();
        }

        var camera = Make.Object("Main Camera", null, "MainCamera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.With<Camera>();

        GameObject canvas = Make.UI("Canvas");
        canvas.With<Canvas>();
        canvas.With<CanvasFinder>();
        canvas.With<CanvasFix>();

        MenuManager menu = Make.Object("MenuManager").With<MenuManager>(m => m.TransitionSound = Make.Clip("Transition"));

        // Layers start inactive: MenuLayer.Init runs their activation once and hides them.
        GameObject mainLayer = Layer("MainMenu", canvas.transform);
        GameObject playLayer = Layer("PlayLayer", canvas.transform);
        GameObject storeLayer = Layer("StoreLayer", canvas.transform);
        menu.Layers = new[] { MenuLayer(mainLayer), MenuLayer(playLayer), MenuLayer(storeLayer) };

        // Main menu: the title screen.
        Make.Text("Title", Child(mainLayer, "Header"), "SPACE SHOOTER");
        Transform home = Sublayer("Home", mainLayer).transform;
        home.gameObject.With<UI_MenuBackNavigator>(n => n.OpenDialog = ExitDialogID);
        Make.Button("PlayButton", home, () => menu.LayerChange("PlayLayer"), "PLAY");
        Make.Button("StoreButton", home, () => menu.LayerChange("StoreLayer"), "STORE");
        Make.Button("AboutButton", home, () => menu.ShowGenericDialogBox("ABOUT", "Fly, shoot the waves, earn Solarites."), "ABOUT");
        Make.Button("ExitButton", home, menu.ExitGame, "EXIT");

        // Play layer: the preview component stays on the layer so that MissionPreview.instance is found
        // from every play screen (PUSelector's confirmation calls it unchecked).
        MissionPreview preview = playLayer.With<MissionPreview>();
        Transform playHeader = Child(playLayer, "Header");
        Make.Button("MissionsTab", playHeader, () => menu.SublayerChange("MissionSelect"), "MISSIONS");
        Make.Button("SurvivalTab", playHeader, () => menu.SublayerChange("Survival"), "SURVIVAL");
        Make.Button("StoreButton", playHeader, () => menu.LayerChange("StoreLayer"), "STORE");
        Make.Button("HomeButton", playHeader, () => menu.LayerChange("MainMenu"), "HOME");

        // Mission select: MissionSelector finds these children by name.
        GameObject missionSelect = Sublayer("MissionSelect", playLayer);
        missionSelect.With<UI_MenuBackNavigator>(n => n.OpenDialog = ExitDialogID);
        Make.UI("ChaptersContents", Make.UI("ChaptersList", missionSelect.transform).transform);
        Make.UI("MissionsList", missionSelect.transform).With<ScrollRect>();
        Make.UI("MissionsScrollbar", missionSelect.transform).With<Scrollbar>();
        missionSelect.With<MissionSelector>(s =>
        {
            s.ChapterBoxPrefab.ObjectPrefab = chapterBox;
            s.MissionBoxPrefab.ObjectPrefab = missionBox;
            s.MissionBoxHeight = 100;
            s.ChapterBoxDistance = 10;
            s.MissionBoxDistance = 10;
            s.FirstClearIcon = Make.Sprite("FirstClearIcon");
            s.ClearedIcon = Make.Sprite("ClearedIcon");
            s.ExpertIcon = Make.Sprite("ExpertIcon");
            s.PreviewComponent = preview;
        });

        // Mission preview.
        Transform p = Sublayer("MissionPreview", playLayer).transform;
        p.gameObject.With<UI_MenuBackNavigator>(n => n.SubName = "MissionSelect");
        preview.MissionNumberElement = Make.Text("MissionNumber", p);
        preview.MissionTitleElement = Make.Text("MissionTitle", p);
        preview.MissionRewardElement = Make.Text("ClearReward", p);
        preview.BestScoreElement = Make.Text("BestScore", p);
        preview.ExpertGoalValueElement = Make.Text("ExpertGoal", p);
        preview.ExpertGoalRewardElement = Make.Text("ExpertReward", p);
        preview.ExpertGoalLockerElement = Make.Text("ExpertRewardEarned", p, "EARNED").gameObject;
        preview.FirstClearRewardElement = Make.Text("FirstClearReward", p);
        preview.FirstClearLockerElement = Make.Text("FirstClearRewardEarned", p, "EARNED").gameObject;
        preview.ShipDescButton = Make.Button("ShipDescButton", p);
        preview.ShipSprite = Make.Image("ShipSprite", preview.ShipDescButton.transform);
        preview.ShipName = Make.Text("ShipName", p);
        preview.ShipLevel = Make.Text("ShipLevel", p);
        preview.ChangeShipButton = Make.Button("ChangeShipButton", p, null, "CHANGE SHIP");
        preview.DevastationInfo = PUInfo("Devastations", p);
        preview.RestorationInfo = PUInfo("Restorations", p);
        preview.StartMissionButton = Make.Button("StartMissionButton", p, null, "START");
        Make.Button("BackButton", p, () => menu.SublayerChange("MissionSelect"), "BACK");

        // Survival list and the power-up loadout buttons.
        GameObject survival = Sublayer("Survival", playLayer);
        survival.With<UI_MenuBackNavigator>(n => n.SubName = "MissionSelect");
        SurvivalSelector survivalSelector = survival.With<SurvivalSelector>(s =>
        {
            s.ListPrefab = survivalRow;
            s.ListBoxHeight = 100;
            s.ListBoxDistance = 10;
            s.Container = Make.UI("List", survival.transform).Rect();
            s.ChangeDevastationButton = Make.Button("ChangeDevastationButton", survival.transform, null, "DEVASTATIONS");
            s.ChangeRestorationButton = Make.Button("ChangeRestorationButton", survival.transform, null, "RESTORATIONS");
        });

        // Store layer (MenuStore), then the counter wired to its tabs.
        MenuStore.BuildLayer(storeLayer);
        MenuStore.BuildCounters(playHeader);

        // Dimmer and dialogs above the layers.
        menu.ScreenDimmer = Make.Image("ScreenDimmer", canvas.transform);
        menu.ScreenDimmer.color = new Color(0, 0, 0, 0);
        menu.ScreenDimmer.gameObject.SetActive(false);
        Transform dialogs = Make.UI("Dialogs", canvas.transform).transform;

        GameObject generic = Dialog("GenericDialog", dialogs, menu);
        menu.GenericDialogBox = generic;
        menu.GenericDialogBoxTitle = Make.Text("Title", generic.transform);
        menu.GenericDialogBoxContent = Make.Text("Content", generic.transform);

        GameObject image = Dialog("ImageDialog", dialogs, menu);
        menu.ImageDialogBox = image;
        menu.ImageDialogBoxTitle = Make.Text("Title", image.transform);
        menu.ImageDialogBoxContent = Make.Text("Content", image.transform);
        menu.ImageDialogBoxImage = Make.Image("Image", image.transform);

        menu.CustomDialogBoxes = new GameObject[8];
        menu.CustomDialogBoxes[0] = PUSelectorDialog(dialogs, menu, puBox, survivalSelector);
        GameObject exit = Dialog("ExitDialog", dialogs, menu, "NO");
        Make.Text("Title", exit.transform, "QUIT THE GAME?");
        Make.Button("YesButton", exit.transform, menu.ExitGame, "YES");
        menu.CustomDialogBoxes[ExitDialogID] = exit;
        menu.CustomDialogBoxes[MenuManager.DialogID.UIShipDesc] = ShipDescDialog(dialogs, menu, preview);
        menu.CustomDialogBoxes[MenuManager.DialogID.UIShipSelector] = ShipSelectorDialog(dialogs, menu, shipBox, preview);
        MenuStore.BuildDialogs(dialogs, menu.CustomDialogBoxes);
    }

    private static GameObject Layer(string name, Transform parent)
    {
        GameObject layer = Make.UI(name, parent);
        layer.SetActive(false);
        layer.With<CanvasGroup>();
        Make.UI("Header", layer.transform);
        Make.UI("Sublayers", layer.transform);
        return layer;
    }

    private static MenuManager.MenuLayer MenuLayer(GameObject layer)
    {
        return new MenuManager.MenuLayer { LayerObject = layer };
    }

    private static GameObject Sublayer(string name, GameObject layer)
    {
        GameObject sublayer = Make.UI(name, Child(layer, "Sublayers"));
        sublayer.With<CanvasGroup>();
        return sublayer;
    }

    private static Transform Child(GameObject go, string name)
    {
        return go.transform.Find(name);
    }

    // A dialog box: MenuManager scales and fades its RectTransform and CanvasGroup; it starts hidden.
    private static GameObject Dialog(string name, Transform parent, MenuManager menu, string closeLabel = "OK")
    {
        GameObject dialog = Make.UI(name, parent);
        dialog.SetActive(false);
        dialog.With<CanvasGroup>();
        Make.Button("CloseButton", dialog.transform, menu.CloseDialogBox, closeLabel);
        return dialog;
    }

    private static MissionPreview.SelectedPUInfo PUInfo(string name, Transform parent)
    {
        Transform panel = Make.UI(name, parent).transform;
        return new MissionPreview.SelectedPUInfo
        {
            FirstIcon = Make.Image("FirstIcon", panel),
            FirstLabel = Make.Text("FirstLabel", panel),
            SecondIcon = Make.Image("SecondIcon", panel),
            SecondLabel = Make.Text("SecondLabel", panel)
        };
    }

    private static GameObject PUSelectorDialog(Transform parent, MenuManager menu, GameObject puBox, SurvivalSelector survival)
    {
        GameObject dialog = Dialog("PUSelectorDialog", parent, menu, "CANCEL");
        Image header = Make.Image("Header", dialog.transform);
        Button confirm = Make.Button("ConfirmButton", dialog.transform, null, "CONFIRM SELECTION");
        Button shop = Make.Button("ShopButton", dialog.transform, null, "SHOP");
        PUSelector selector = dialog.With<PUSelector>(s =>
        {
            s.PUBoxPrefab = puBox;
            s.ContentRect = Make.UI("Boxes", dialog.transform).Rect();
            s.HeaderBackground = header;
            s.HeaderText = Make.Text("Text", header.transform);
            s.ShopButton = shop;
            s.ConfirmButton = confirm;
            s.ConfirmText = confirm.transform.Find("Label").GetComponent<Text>();
        });
        // The shop button leads to the store's categories and closes the selector.
        shop.onClick.AddListener(() =>
        {
            menu.ChangeToStoreTab();
            menu.CloseDialogBox();
        });
        survival.PUSelectorComponent = selector;
        return dialog;
    }

    private static GameObject ShipDescDialog(Transform parent, MenuManager menu, MissionPreview preview)
    {
        GameObject dialog = Dialog("ShipDescDialog", parent, menu);
        preview.RefUIShipDescDialog = dialog.With<UIDialog_ShipDesc>(d =>
        {
            d.RefUIShipIcon = Make.Image("Icon", dialog.transform);
            d.RefUIShipName = Make.Text("Name", dialog.transform);
            d.RefUIShipDesc = Make.Text("Description", dialog.transform);
        });
        return dialog;
    }

    private static GameObject ShipSelectorDialog(Transform parent, MenuManager menu, GameObject shipBox, MissionPreview preview)
    {
        GameObject dialog = Dialog("ShipSelectorDialog", parent, menu, "CANCEL");
        preview.ShipSelectorComponent = dialog.With<ShipSelector>(s =>
        {
            s.ShipBoxPrefab = shipBox;
            s.ContentRect = Make.UI("Boxes", dialog.transform).Rect();
            s.ConfirmButton = Make.Button("ConfirmButton", dialog.transform, null, "CONFIRM");
        });
        return dialog;
    }

    // Prefabs: MissionSelector fills them through the child names it finds, then clones them.
    private static GameObject ChapterBoxPrefab()
    {
        Button box = Make.Button("ChapterBox", null);
        Make.Image("Background", box.transform);
        Transform header = Make.UI("ChapterHeader", box.transform).transform;
        Make.Text("ChapterNumber", header);
        Make.Text("Title", header);
        Make.Text("LockedLayer", box.transform, "LOCKED");
        return box.gameObject;
    }

    private static GameObject MissionBoxPrefab()
    {
        Button box = Make.Button("MissionBox", null);
        box.gameObject.With<ColorSequencer>(c => c.TargetColor = new Color(0.7f, 0.85f, 1f, 1f));
        Make.Text("MissionNumber", box.transform);
        Make.Text("MissionName", box.transform);
        Make.Text("Value", Make.UI("HighScore", box.transform).transform);
        Transform reward = Make.UI("SolariteReward", box.transform).transform;
        Make.Text("Text", Make.UI("RewardBG", reward).transform);
        Make.Text("Value", reward);
        Make.Image("Icon", Make.UI("AdditionalInfo", box.transform).transform).gameObject.With<ColorSequencer>(c => c.enabled = false);
        Make.Text("LockedLayer", box.transform, "LOCKED");
        return box.gameObject;
    }

    private static GameObject ShipBoxPrefab()
    {
        Button box = Make.Button("ShipBox", null);
        box.gameObject.With<ShipSelectorBox>(b =>
        {
            b.ShipSprite = Make.Image("ShipSprite", box.transform);
            b.ShipName = Make.Text("ShipName", box.transform);
            b.ShipLevel = Make.Text("ShipLevel", box.transform);
            b.LockerLayer = Make.Text("LockerLayer", box.transform, "LOCKED").gameObject;
            b.SelectedLayer = Make.Text("SelectedLayer", box.transform, "SELECTED").gameObject.With<CanvasGroup>();
        });
        return box.gameObject;
    }

    private static GameObject PUBoxPrefab()
    {
        Button box = Make.Button("PUBox", null);
        box.gameObject.With<PUBox>(b =>
        {
            b.PUBoxBackground = box.image;
            b.PUBoxIcon = Make.Image("Icon", box.transform);
            b.PUBoxName = Make.Text("Name", box.transform);
            b.PUBoxIndicator = Make.Image("Indicator", box.transform).rectTransform;
        });
        return box.gameObject;
    }

    private static GameObject SurvivalRowPrefab()
    {
        GameObject row = Make.UI("SurvivalRow");
        row.With<UIList_SurvivalInfo>(r =>
        {
            r.UIChapterImage = Make.Image("ChapterImage", row.transform);
            r.UIChapterNumber = Make.Text("ChapterNumber", row.transform);
            r.UIHighestWave = Make.Text("HighestWave", row.transform);
            r.UIHighestScore = Make.Text("HighestScore", row.transform);
            r.UILaunchButton = Make.Button("LaunchButton", row.transform, null, "LAUNCH");
            r.UILocker = Make.Text("Locker", row.transform, "LOCKED").gameObject;
        });
        return row;
    }
}
