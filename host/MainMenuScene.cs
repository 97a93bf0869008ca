// Builds the mainmenu scene: MenuManager's layers (MainMenu, PlayLayer, StoreLayer), mission select and preview,
// survival list, the dialogs (generic, image, exit, power-up selector, ship description, ship selector) and their prefabs.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the main menu scene. Every layer, sublayer and dialog hangs off one canvas, and
/// MenuManager switches between them by name and dialog index.
/// </summary>
public static class MainMenuScene
{
    // The custom dialog Escape opens on the first screens: quit the game?
    private const int ExitDialogID = 1;

    public static void Create()
    {
        GameObject chapterBox, missionBox, shipBox, puBox, survivalRow;
        // The five prefabs are built within the Engine.Prefabs() scope, which is disposed when the
        // using block ends. The scene's own objects come after it.
        using (Engine.Prefabs())
        {
            chapterBox = ChapterBoxPrefab();
            missionBox = MissionBoxPrefab();
            shipBox = ShipBoxPrefab();
            puBox = PUBoxPrefab();
            survivalRow = SurvivalRowPrefab();
        }

        // The camera sits at z -10, as in the level scenes.
        var cameraObject = Build.Object("Main Camera", null, "MainCamera");
        cameraObject.transform.position = new Vector3(0, 0, -10);
        cameraObject.With<Camera>();

        GameObject canvas = Build.UI("Canvas");
        canvas.With<Canvas>();
        canvas.With<CanvasFinder>();
        canvas.With<CanvasFix>();

        // The menu manager is created before the layers so that their buttons can hold it in their
        // callbacks.
        MenuManager menu = Build.Object("MenuManager").With<MenuManager>(m => m.TransitionSound = Build.Clip("Transition"));

        // Layers start inactive: MenuLayer.Init runs their activation once and hides them.
        GameObject mainLayer = Layer("MainMenu", canvas.transform);
        GameObject playLayer = Layer("PlayLayer", canvas.transform);
        GameObject storeLayer = Layer("StoreLayer", canvas.transform);
        // Each MenuLayer wrapper sets only LayerObject. The buttons change layers by name, such as
        // "PlayLayer".
        menu.Layers = new[] { MenuLayer(mainLayer), MenuLayer(playLayer), MenuLayer(storeLayer) };

        // Main menu: the title screen.
        Build.Text("Title", Child(mainLayer, "Header"), "SPACE SHOOTER");
        // Sublayer puts Home under the main layer's Sublayers child.
        Transform home = Sublayer("Home", mainLayer).transform;
        // Escape from the home screen opens custom dialog 1, the exit dialog.
        home.gameObject.With<UI_MenuBackNavigator>(n => n.OpenDialog = ExitDialogID);
        // Play and Store change layers, About opens the generic dialog with fixed text, and Exit
        // calls MenuManager.ExitGame.
        Build.Button("PlayButton", home, () => menu.LayerChange("PlayLayer"), "PLAY");
        Build.Button("StoreButton", home, () => menu.LayerChange("StoreLayer"), "STORE");
        Build.Button("AboutButton", home, () => menu.ShowGenericDialogBox("ABOUT", "Fly, shoot the waves, earn Solarites."), "ABOUT");
        Build.Button("ExitButton", home, menu.ExitGame, "EXIT");

        // Play layer: the preview component stays on the layer so that MissionPreview.instance is found
        // from every play screen (PUSelector's confirmation calls it unchecked).
        MissionPreview preview = playLayer.With<MissionPreview>();
        Transform playHeader = Child(playLayer, "Header");
        // The play header's tabs change sublayers within PlayLayer, while Store and Home change
        // whole layers.
        Build.Button("MissionsTab", playHeader, () => menu.SublayerChange("MissionSelect"), "MISSIONS");
        Build.Button("SurvivalTab", playHeader, () => menu.SublayerChange("Survival"), "SURVIVAL");
        Build.Button("StoreButton", playHeader, () => menu.LayerChange("StoreLayer"), "STORE");
        Build.Button("HomeButton", playHeader, () => menu.LayerChange("MainMenu"), "HOME");

        // Mission select: MissionSelector finds these children by name.
        GameObject missionSelect = Sublayer("MissionSelect", playLayer);
        missionSelect.With<UI_MenuBackNavigator>(n => n.OpenDialog = ExitDialogID);
        // ChaptersContents is nested inside ChaptersList, one level below the mission select.
        Build.UI("ChaptersContents", Build.UI("ChaptersList", missionSelect.transform).transform);
        Build.UI("MissionsList", missionSelect.transform).With<ScrollRect>();
        Build.UI("MissionsScrollbar", missionSelect.transform).With<Scrollbar>();
        // Mission boxes are 100 high, and both chapter and mission boxes have a gap of 10.
        missionSelect.With<MissionSelector>(s =>
        {
            s.ChapterBoxPrefab.ObjectPrefab = chapterBox;
            s.MissionBoxPrefab.ObjectPrefab = missionBox;
            s.MissionBoxHeight = 100;
            s.ChapterBoxDistance = 10;
            s.MissionBoxDistance = 10;
            s.FirstClearIcon = Build.Sprite("FirstClearIcon");
            s.ClearedIcon = Build.Sprite("ClearedIcon");
            s.ExpertIcon = Build.Sprite("ExpertIcon");
            s.PreviewComponent = preview;
        });

        // Mission preview.
        Transform p = Sublayer("MissionPreview", playLayer).transform;
        // Back from the preview goes to MissionSelect, and so does the BACK button.
        p.gameObject.With<UI_MenuBackNavigator>(n => n.SubName = "MissionSelect");
        preview.MissionNumberElement = Build.Text("MissionNumber", p);
        preview.MissionTitleElement = Build.Text("MissionTitle", p);
        preview.MissionRewardElement = Build.Text("ClearReward", p);
        preview.BestScoreElement = Build.Text("BestScore", p);
        preview.ExpertGoalValueElement = Build.Text("ExpertGoal", p);
        preview.ExpertGoalRewardElement = Build.Text("ExpertReward", p);
        // The two "EARNED" texts are kept as GameObjects so that they can be switched on or off.
        preview.ExpertGoalLockerElement = Build.Text("ExpertRewardEarned", p, "EARNED").gameObject;
        preview.FirstClearRewardElement = Build.Text("FirstClearReward", p);
        preview.FirstClearLockerElement = Build.Text("FirstClearRewardEarned", p, "EARNED").gameObject;
        // The ship sprite is a child of the description button.
        preview.ShipDescButton = Build.Button("ShipDescButton", p);
        preview.ShipSprite = Build.Image("ShipSprite", preview.ShipDescButton.transform);
        preview.ShipName = Build.Text("ShipName", p);
        preview.ShipLevel = Build.Text("ShipLevel", p);
        // The change, start and description buttons get no click handler here.
        preview.ChangeShipButton = Build.Button("ChangeShipButton", p, null, "CHANGE SHIP");
        preview.DevastationInfo = PUInfo("Devastations", p);
        preview.RestorationInfo = PUInfo("Restorations", p);
        preview.StartMissionButton = Build.Button("StartMissionButton", p, null, "START");
        Build.Button("BackButton", p, () => menu.SublayerChange("MissionSelect"), "BACK");

        // Survival list and the power-up loadout buttons.
        GameObject survival = Sublayer("Survival", playLayer);
        // Back from survival also goes to MissionSelect, not to a previous screen.
        survival.With<UI_MenuBackNavigator>(n => n.SubName = "MissionSelect");
        // The survival selector is kept so that the power-up selector dialog can be linked to it
        // later.
        SurvivalSelector survivalSelector = survival.With<SurvivalSelector>(s =>
        {
            s.ListPrefab = survivalRow;
            s.ListBoxHeight = 100;
            s.ListBoxDistance = 10;
            s.Container = Build.UI("List", survival.transform).Rect();
            s.ChangeDevastationButton = Build.Button("ChangeDevastationButton", survival.transform, null, "DEVASTATIONS");
            s.ChangeRestorationButton = Build.Button("ChangeRestorationButton", survival.transform, null, "RESTORATIONS");
        });

        // Store layer (MenuStore), then the counter wired to its tabs.
        MenuStore.BuildLayer(storeLayer);
        // The counters go into the play header, which was built above.
        MenuStore.BuildCounters(playHeader);

        // Dimmer and dialogs above the layers.
        menu.ScreenDimmer = Build.Image("ScreenDimmer", canvas.transform);
        // The dimmer starts as transparent black and inactive.
        menu.ScreenDimmer.color = new Color(0, 0, 0, 0);
        menu.ScreenDimmer.gameObject.SetActive(false);
        Transform dialogs = Build.UI("Dialogs", canvas.transform).transform;

        // The generic and image dialogs are referenced by field; the custom ones go into the
        // CustomDialogBoxes array.
        GameObject generic = Dialog("GenericDialog", dialogs, menu);
        menu.GenericDialogBox = generic;
        menu.GenericDialogBoxTitle = Build.Text("Title", generic.transform);
        menu.GenericDialogBoxContent = Build.Text("Content", generic.transform);

        GameObject image = Dialog("ImageDialog", dialogs, menu);
        menu.ImageDialogBox = image;
        menu.ImageDialogBoxTitle = Build.Text("Title", image.transform);
        menu.ImageDialogBoxContent = Build.Text("Content", image.transform);
        menu.ImageDialogBoxImage = Build.Image("Image", image.transform);

        // Eight slots: 0 is the power-up selector, 1 is exit, and the rest use
        // MenuManager.DialogID constants or are filled by MenuStore.BuildDialogs. Every index must
        // be distinct and below 8, or an entry is overwritten or out of range.
        menu.CustomDialogBoxes = new GameObject[8];
        menu.CustomDialogBoxes[0] = PUSelectorDialog(dialogs, menu, puBox, survivalSelector);
        // The close button reads "NO", so closing the dialog is the refusal. YES calls ExitGame.
        GameObject exit = Dialog("ExitDialog", dialogs, menu, "NO");
        Build.Text("Title", exit.transform, "QUIT THE GAME?");
        Build.Button("YesButton", exit.transform, menu.ExitGame, "YES");
        menu.CustomDialogBoxes[ExitDialogID] = exit;
        menu.CustomDialogBoxes[MenuManager.DialogID.UIShipDesc] = ShipDescDialog(dialogs, menu, preview);
        // Both ship dialogs also store their components on preview.
        menu.CustomDialogBoxes[MenuManager.DialogID.UIShipSelector] = ShipSelectorDialog(dialogs, menu, shipBox, preview);
        // The store's dialogs are built last and write into the same array.
        MenuStore.BuildDialogs(dialogs, menu.CustomDialogBoxes);
    }

    /// <summary>
    /// A layer starts inactive with a CanvasGroup and two children, Header and Sublayers. Child and
    /// Sublayer find them by these exact names.
    /// </summary>
    private static GameObject Layer(string name, Transform parent)
    {
        GameObject layer = Build.UI(name, parent);
        layer.SetActive(false);
        layer.With<CanvasGroup>();
        Build.UI("Header", layer.transform);
        Build.UI("Sublayers", layer.transform);
        return layer;
    }

    /// <summary>
    /// Wraps a layer object in a MenuLayer with only LayerObject set.
    /// </summary>
    private static MenuManager.MenuLayer MenuLayer(GameObject layer)
    {
        return new MenuManager.MenuLayer { LayerObject = layer };
    }

    /// <summary>
    /// A sublayer goes under the layer's Sublayers child. If a layer lacked that child, Find would
    /// return null and the sublayer would have no parent.
    /// </summary>
    private static GameObject Sublayer(string name, GameObject layer)
    {
        GameObject sublayer = Build.UI(name, Child(layer, "Sublayers"));
        sublayer.With<CanvasGroup>();
        return sublayer;
    }

    /// <summary>
    /// transform.Find searches by name below this object and returns null when nothing matches.
    /// </summary>
    private static Transform Child(GameObject go, string name)
    {
        return go.transform.Find(name);
    }

    // A dialog box: MenuManager scales and fades its RectTransform and CanvasGroup; it starts hidden.
    private static GameObject Dialog(string name, Transform parent, MenuManager menu, string closeLabel = "OK")
    {
        GameObject dialog = Build.UI(name, parent);
        dialog.SetActive(false);
        dialog.With<CanvasGroup>();
        // Each dialog gets a close button wired to CloseDialogBox; closeLabel only changes its
        // text.
        Build.Button("CloseButton", dialog.transform, menu.CloseDialogBox, closeLabel);
        return dialog;
    }

    /// <summary>
    /// Builds a panel holding two icon and label pairs, for the first and second power-up of one
    /// kind.
    /// </summary>
    private static MissionPreview.SelectedPUInfo PUInfo(string name, Transform parent)
    {
        Transform panel = Build.UI(name, parent).transform;
        return new MissionPreview.SelectedPUInfo
        {
            FirstIcon = Build.Image("FirstIcon", panel),
            FirstLabel = Build.Text("FirstLabel", panel),
            SecondIcon = Build.Image("SecondIcon", panel),
            SecondLabel = Build.Text("SecondLabel", panel)
        };
    }

    private static GameObject PUSelectorDialog(Transform parent, MenuManager menu, GameObject puBox, SurvivalSelector survival)
    {
        // The selector's close reads "CANCEL".
        GameObject dialog = Dialog("PUSelectorDialog", parent, menu, "CANCEL");
        Image header = Build.Image("Header", dialog.transform);
        Button confirm = Build.Button("ConfirmButton", dialog.transform, null, "CONFIRM SELECTION");
        Button shop = Build.Button("ShopButton", dialog.transform, null, "SHOP");
        PUSelector selector = dialog.With<PUSelector>(s =>
        {
            s.PUBoxPrefab = puBox;
            s.ContentRect = Build.UI("Boxes", dialog.transform).Rect();
            s.HeaderBackground = header;
            s.HeaderText = Build.Text("Text", header.transform);
            s.ShopButton = shop;
            s.ConfirmButton = confirm;
            // ConfirmText relies on Build.Button giving the button a child named Label.
            s.ConfirmText = confirm.transform.Find("Label").GetComponent<Text>();
        });
        // The shop button leads to the store's categories and closes the selector.
        shop.onClick.AddListener(() =>
        {
            menu.ChangeToStoreTab();
            menu.CloseDialogBox();
        });
        // The selector reaches SurvivalSelector after both exist, so survivalSelector must be
        // built before this call.
        survival.PUSelectorComponent = selector;
        return dialog;
    }

    private static GameObject ShipDescDialog(Transform parent, MenuManager menu, MissionPreview preview)
    {
        // The description dialog's icon, name and text are children of the dialog, and preview
        // receives its component.
        GameObject dialog = Dialog("ShipDescDialog", parent, menu);
        preview.RefUIShipDescDialog = dialog.With<UIDialog_ShipDesc>(d =>
        {
            d.RefUIShipIcon = Build.Image("Icon", dialog.transform);
            d.RefUIShipName = Build.Text("Name", dialog.transform);
            d.RefUIShipDesc = Build.Text("Description", dialog.transform);
        });
        return dialog;
    }

    private static GameObject ShipSelectorDialog(Transform parent, MenuManager menu, GameObject shipBox, MissionPreview preview)
    {
        // The selector clones ShipBox into its Boxes content. Its own ConfirmButton comes in
        // addition to the CANCEL close button.
        GameObject dialog = Dialog("ShipSelectorDialog", parent, menu, "CANCEL");
        preview.ShipSelectorComponent = dialog.With<ShipSelector>(s =>
        {
            s.ShipBoxPrefab = shipBox;
            s.ContentRect = Build.UI("Boxes", dialog.transform).Rect();
            s.ConfirmButton = Build.Button("ConfirmButton", dialog.transform, null, "CONFIRM");
        });
        return dialog;
    }

    // Prefabs: MissionSelector fills them through the child names it finds, then clones them.
    private static GameObject ChapterBoxPrefab()
    {
        // A root object built in the prefab scope, with a background, a header holding the number
        // and title, and a "LOCKED" layer.
        Button box = Build.Button("ChapterBox", null);
        Build.Image("Background", box.transform);
        Transform header = Build.UI("ChapterHeader", box.transform).transform;
        Build.Text("ChapterNumber", header);
        Build.Text("Title", header);
        Build.Text("LockedLayer", box.transform, "LOCKED");
        return box.gameObject;
    }

    private static GameObject MissionBoxPrefab()
    {
        Button box = Build.Button("MissionBox", null);
        // The mission box's ColorSequencer targets a pale blue. The icon's ColorSequencer below
        // starts disabled.
        box.gameObject.With<ColorSequencer>(c => c.TargetColor = new Color(0.7f, 0.85f, 1f, 1f));
        Build.Text("MissionNumber", box.transform);
        Build.Text("MissionName", box.transform);
        Build.Text("Value", Build.UI("HighScore", box.transform).transform);
        Transform reward = Build.UI("SolariteReward", box.transform).transform;
        Build.Text("Text", Build.UI("RewardBG", reward).transform);
        Build.Text("Value", reward);
        // The icon is nested under AdditionalInfo.
        Build.Image("Icon", Build.UI("AdditionalInfo", box.transform).transform).gameObject.With<ColorSequencer>(c => c.enabled = false);
        Build.Text("LockedLayer", box.transform, "LOCKED");
        return box.gameObject;
    }

    private static GameObject ShipBoxPrefab()
    {
        // ShipSelectorBox receives its sprite, name, level and the locked and selected layers
        // directly. The selected layer fades through its CanvasGroup.
        Button box = Build.Button("ShipBox", null);
        box.gameObject.With<ShipSelectorBox>(b =>
        {
            b.ShipSprite = Build.Image("ShipSprite", box.transform);
            b.ShipName = Build.Text("ShipName", box.transform);
            b.ShipLevel = Build.Text("ShipLevel", box.transform);
            b.LockerLayer = Build.Text("LockerLayer", box.transform, "LOCKED").gameObject;
            // Unlike the locked layer, the selected layer is stored as a CanvasGroup, not as a
            // GameObject.
            b.SelectedLayer = Build.Text("SelectedLayer", box.transform, "SELECTED").gameObject.With<CanvasGroup>();
        });
        return box.gameObject;
    }

    private static GameObject PUBoxPrefab()
    {
        // PUBox uses the button's own image as its background. The indicator is stored as a
        // RectTransform.
        Button box = Build.Button("PUBox", null);
        box.gameObject.With<PUBox>(b =>
        {
            // box.image is the Image the Button uses; no separate background is built.
            b.PUBoxBackground = box.image;
            b.PUBoxIcon = Build.Image("Icon", box.transform);
            b.PUBoxName = Build.Text("Name", box.transform);
            b.PUBoxIndicator = Build.Image("Indicator", box.transform).rectTransform;
        });
        return box.gameObject;
    }

    private static GameObject SurvivalRowPrefab()
    {
        // The survival row is a plain UI object, not a button; its launch button is a child.
        GameObject row = Build.UI("SurvivalRow");
        row.With<UIList_SurvivalInfo>(r =>
        {
            r.UIChapterImage = Build.Image("ChapterImage", row.transform);
            r.UIChapterNumber = Build.Text("ChapterNumber", row.transform);
            r.UIHighestWave = Build.Text("HighestWave", row.transform);
            r.UIHighestScore = Build.Text("HighestScore", row.transform);
            r.UILaunchButton = Build.Button("LaunchButton", row.transform, null, "LAUNCH");
            r.UILocker = Build.Text("Locker", row.transform, "LOCKED").gameObject;
        });
        return row;
    }
}
