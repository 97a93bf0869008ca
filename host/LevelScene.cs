// The level scenes level_{c}_{m} and levelSurvival_{n}: camera and arena, the managers (pools, enemies, power-ups,
// score, time, input, waves), the HUD and its effects, the pause window, the end window and mission 1-1's tutorial.
using UnityEngine;
using UnityEngine.UI;

public static class LevelScene
{
    /// <summary>
    /// Prefabs shared by every level scene. RegisterPrefabs must run before Create, since Create
    /// passes them on as they are: fader to ScreenFader, the three indicators to
    /// EnemyIndicatorSystem, star to BackgroundRenderer.
    /// </summary>
    private static GameObject fader, smallIndicator, mediumIndicator, largeIndicator, star;

    /// <summary>
    /// The prefabs the scene's components pool or copy (built inside Engine.Prefabs() by Scenes.Register).
    /// </summary>
    public static void RegisterPrefabs()
    {
        // Only the GameObject is kept; ScreenFader receives it as FaderPrefab and pools or copies
        // it.
        fader = Build.Image("Fader", null).gameObject;
        // The three sizes differ only in scale (0.6, 0.8 and 1) because Indicator gives them all
        // the same sprite.
        smallIndicator = Indicator("IndicatorSmall", 0.6f);
        mediumIndicator = Indicator("IndicatorMedium", 0.8f);
        largeIndicator = Indicator("IndicatorLarge", 1f);
        star = Build.Object("Star");
        star.With<SpriteRenderer>(r => r.sprite = Build.Sprite("Star"));
    }

    /// <summary>
    /// Builds a plain object with the shared "Indicator" sprite and a uniform scale. For example,
    /// size 0.6 gives a localScale of (0.6, 0.6, 0.6).
    /// </summary>
    private static GameObject Indicator(string name, float size)
    {
        GameObject indicator = Build.Object(name);
        indicator.transform.localScale = Vector3.one * size;
        indicator.With<SpriteRenderer>(r => r.sprite = Build.Sprite("Indicator"));
        return indicator;
    }

    /// <summary>
    /// Only chapter 0, mission 0 turns the tutorial flag on, so the indices are zero-based and that
    /// pair is the mission shown as 1-1.
    /// </summary>
    public static void Campaign(int chapter, int mission)
    {
        // Mission 1-1 holds the tutorial: its waves wait for it until the mission is first cleared.
        Create(Waves.Campaign(chapter, mission), chapter == 0 && mission == 0);
    }

    /// <summary>
    /// Survival stages never get the tutorial, so their waves always start on their own.
    /// </summary>
    public static void Survival(int stage)
    {
        Create(Waves.Survival(stage), false);
    }

    /// <summary>
    /// Objects come in the order their Awake calls need: pools and the fader before the enemy and power-up
    /// managers, those before the wave data, the wave manager (which spawns the ship) before the HUD that reads it.
    /// </summary>
    private static void Create(WaveData[] waves, bool tutorial)
    {
        // The camera follows the ship through its body; the pause window turns its music on and off.
        GameObject cameraObject = Build.Object("Main Camera", null, "MainCamera");
        // A z of -10 puts the camera in front of the play plane at z 0. The planet at z 5 and the
        // stars at z 10 lie farther back.
        cameraObject.transform.position = new Vector3(0, 0, -10);
        cameraObject.With<Camera>(c => c.orthographicSize = 10);
        cameraObject.With<AudioSource>(a => a.clip = StartScene.Sound("Music"));
        cameraObject.With<Rigidbody2D>();
        cameraObject.With<CameraMovement>();

        // The object manager and the arena come before the HUD and every manager that spawns. This
        // keeps the Awake order the summary above describes.
        Build.Object("ObjectManager").With<ObjectManager>();
        Arena();

        // Every HUD element below is parented to this canvas's transform, passed around as canvas.
        GameObject hud = Build.UI("HUD");
        hud.With<Canvas>();
        hud.With<CanvasFinder>();
        hud.With<CanvasFix>();
        Transform canvas = hud.transform;
        Build.UI("ScreenFader", canvas).With<ScreenFader>(f =>
        {
            f.FaderPrefab = fader;
            // Four channel slots. The warp-in's ScreenFaderC uses channel 1, which falls within
            // indices 0 to 3.
            f.FadeChannel = new GameObject[4];
        });

        Build.Object("EnemyIndicators").With<EnemyIndicatorSystem>(s =>
        {
            // MaxDistance 90 reaches past the arena's outer edge, which is 80 from the centre
            // (borders centred at 75, 10 thick). Large enemies get 1.5 times the indicator scale.
            s.MaxDistance = 90;
            s.ScaleOnMaxDistance = 0.5f;
            s.ScaleOnNearScreen = 1;
            s.ScaleForLargeEnemy = 1.5f;
            s.IndicatorPadding = 1;
            s.IndicatorPrefabSmall = smallIndicator;
            s.IndicatorPrefabMedium = mediumIndicator;
            s.IndicatorPrefabLarge = largeIndicator;
        });
        // Enemies.Fill and PowerUps.Fill serve as the configure callbacks, so the enemy and
        // power-up lists are set up outside this file.
        Build.Object("EnemyManager").With<EnemyManager>(Enemies.Fill);
        Build.Object("PowerUpManager").With<PowerUpManager>(PowerUps.Fill);
        Score(canvas);
        // The time manager is kept so that the pause button and the pause window can be wired to
        // it at the end of Create.
        TimeManager time = Build.Object("TimeManager").With<TimeManager>();

        // Input: touch (or the mouse as a finger) on two sticks; auto-aim fires at the nearest enemy.
        InputManager input = Build.Object("InputManager").With<InputManager>(i =>
        {
            i.UseTouch = true;
            i.UseAutoAim = true;
        });
        Build.Object("PlayerTarget").With<PlayerTarget>();
        Crosshair(canvas);
        Build.Image("MovementIndicator", canvas);
        // The joysticks are built after InputManager's configure callback has run, so they are
        // assigned afterwards. The last argument marks only the second one as the shooting stick.
        input.MoveJoystick = Joystick("MoveJoystick", canvas, false);
        input.ShootJoystick = Joystick("ShootJoystick", canvas, true);

        Build.Object("WaveDatabase").With<WaveDatabase>(d => d.WaveDataList = waves);
        GameObject waveInfo = Build.UI("WaveInfo", canvas);
        Text waveText = Build.Text("WaveText", waveInfo.transform);
        // Alpha 0 makes the wave text start invisible, while keeping white as its colour.
        waveText.color = new Color(1, 1, 1, 0);
        // The two folders are root objects that WaveManager receives as parents for enemies and
        // for the player.
        Transform enemyFolder = Build.Object("EnemyFolder").transform;
        Transform playerFolder = Build.Object("PlayerFolder").transform;
        WaveManager waveManager = Build.Object("WaveManager").With<WaveManager>(w =>
        {
            // Without the tutorial the waves start on their own. With it, AutoStart is false and
            // the waves wait.
            w.AutoStart = !tutorial;
            w.WaveInfo = waveInfo;
            w.WaveText = waveText;
            w.EnemyFolder = enemyFolder;
            w.PlayerFolder = playerFolder;
        });

        // The HUD parts that read the spawned ship.
        HPBar(canvas);
        AbilityButton(canvas);
        // The ship indicator is a world sprite, not a HUD element. Its child HitboxGlow is handed
        // to ShipIndicator so that both move together.
        GameObject shipIndicator = Build.Object("ShipIndicator");
        shipIndicator.With<SpriteRenderer>(r => r.sprite = Build.Sprite("ShipIndicator"));
        Transform glow = Build.Object("HitboxGlow", shipIndicator.transform).transform;
        glow.gameObject.With<SpriteRenderer>(r => r.sprite = Build.Sprite("HitboxGlow"));
        shipIndicator.With<ShipIndicator>(s => s.HitboxGlow = glow);
        GameObject weaponIndicator = Build.UI("WeaponIndicator", canvas);
        Image ring = Build.Image("Ring", weaponIndicator.transform);
        weaponIndicator.With<WeaponIndicator>(w =>
        {
            // Ring is the child image that WeaponIndicator turns, at the RotationPerFrame setting
            // of 1.
            w.RotationPerFrame = 1;
            w.Ring = ring;
        });

        // The warp-in: a flash of the screen and a shake of the camera as the level opens.
        GameObject warp = Build.Object("WarpIn");
        // The warp-in fades channel 1 over one second across the full screen with white. Its alpha
        // of 200 out of 255 is about 0.78 opacity.
        warp.With<ScreenFaderC>(f =>
        {
            f.Duration = 1;
            f.Channel = 1;
            f.FullScreen = true;
            f.InFraction = 0;
            f.OutFraction = 1;
            f.FadeColor = new Color32(255, 255, 255, 200);
        });
        warp.With<ScreenShaker>(s =>
        {
            // The shake lasts half a second, half the fade's duration; the field name Intesity is
            // used as it stands.
            s.Intesity = 1;
            s.Duration = 0.5f;
        });
        Background();

        // The pause button calls TimeManager.PauseGame on click. It is kept so that the tutorial
        // can hold it.
        Button pauseButton = Build.Button("PauseButton", canvas, time.PauseGame);
        // The pause window is built hidden, and TimeManager receives its component to show it.
        time.PauseWindowComponent = PauseWindow(canvas);
        GameObject end = EndWindow(canvas);
        waveManager.EndWindow = end;
        // WaveManager needs both the end window's GameObject and its EndGameWindow component.
        // GetComponent finds the component because EndWindow added it.
        waveManager.EndGameWindowComponent = end.GetComponent<EndGameWindow>();
        // The tutorial is built last, so its panels come after every other HUD child and Unity UI
        // draws them on top.
        if (tutorial)
        {
            Tutorial(canvas, pauseButton);
        }
    }

    /// <summary>
    /// The arena's edge (tag Border) beyond the spawn square: caches that fly out of it are taken back.
    /// </summary>
    private static void Arena()
    {
        Transform arena = Build.Object("Arena").transform;
        // Four wall centres at 75 on each axis. The left wall spans x -80 to -70 and y -80 to 80,
        // so the walls overlap at the corners and enclose the open square from -70 to 70.
        Vector2[] centres = { new Vector2(-75, 0), new Vector2(75, 0), new Vector2(0, -75), new Vector2(0, 75) };
        for (int i = 0; i < centres.Length; i++)
        {
            GameObject border = Build.Object("Border", arena, "Border");
            border.transform.position = centres[i];
            // The first two centres are the left and right walls (10 wide, 160 tall); the other
            // two are the bottom and top (160 wide, 10 tall).
            Vector2 size = i < 2 ? new Vector2(10, 160) : new Vector2(160, 10);
            border.With<BoxCollider2D>(b =>
            {
                // Trigger colliders let objects pass through while still raising trigger events,
                // so leaving the arena is detected without any bounce.
                b.isTrigger = true;
                b.size = size;
            });
        }
    }

    /// <summary>
    /// Score, multiplier and chain label with their pop animations, and the chain rules: level i needs a chain
    /// score above 20 + 10 i^1.5; a hit takes half the chain, at least 2 levels.
    /// </summary>
    private static void Score(Transform canvas)
    {
        Transform panel = Build.UI("Score", canvas).transform;
        Text score = Build.Text("ScoreValue", panel, "0");
        Animation scoreAnim = Pop(score.gameObject);
        GameObject multiplier = Build.UI("Multiplier", panel);
        Text value = Build.Text("MultiplierValue", multiplier.transform, "1");
        Text x = Build.Text("MultiplierX", multiplier.transform, "x");
        Text label = Build.Text("MultiplierLabel", multiplier.transform);
        Animation chainAnim = Pop(multiplier);
        // names, levels and colors are parallel arrays: entry i gives the label, the chain level
        // at which it begins, and its colour.
        string[] names = { "NICE", "GREAT", "AWESOME", "AMAZING", "INSANE", "GODLIKE" };
        int[] levels = { 3, 6, 10, 15, 25, 40 };
        Color32[] colors =
        {
            new Color32(124, 210, 255, 255), new Color32(80, 255, 120, 255), new Color32(255, 230, 60, 255),
            new Color32(255, 150, 40, 255), new Color32(255, 60, 60, 255), new Color32(220, 90, 255, 255),
        };
        // One entry per chain level (ScoreManager walks down from the current level to the nearest name).
        var labels = new ScoreManager.ChainLabel[100];
        // For example, i = 2 sets labels[10] to AWESOME in yellow. Every level in the levels array
        // must stay below 100, the array's size. Unlisted entries keep their default.
        for (int i = 0; i < names.Length; i++)
        {
            labels[levels[i]] = new ScoreManager.ChainLabel { ChainName = names[i], ChainColor = colors[i] };
        }
        Build.Object("ScoreManager").With<ScoreManager>(s =>
        {
            s.ScoreValueText = score;
            s.MultiplierValueText = value;
            s.MultiplierXText = x;
            s.MultiplierLabelText = label;
            // "Pop" matches the clip name that Pop registers on both animated objects.
            s.animName = "Pop";
            s.ChainLabels = labels;
            // With these values, chain level 4 needs a chain score above 20 + 10 × 4^1.5 = 100.
            s.BaseChainScore = 10;
            s.GrowthVariable = 1.5f;
            s.ChainBreakMinimumQuantity = 2;
            // A hit at chain level 10 removes 5 levels. At level 3, half would be 1.5, so the
            // minimum of 2 applies instead.
            s.ChainBreakRatio = 0.5f;
            s.ToScoreRatio = 10;
            s.ScoreAnimComp = scoreAnim;
            s.ChainAnimComp = chainAnim;
        });
    }

    /// <summary>
    /// Adds one 0.25 second clip and registers it under the name "Pop", the name ScoreManager's
    /// animName refers to.
    /// </summary>
    private static Animation Pop(GameObject go)
    {
        return go.With<Animation>(a => a.AddClip(new AnimationClip("Pop", 0.25f), "Pop"));
    }

    /// <summary>
    /// The crosshair carries a fire clip (0.25 s) and a charge clip (1 s). Its images are children
    /// of its transform, so they move and fade with it.
    /// </summary>
    private static void Crosshair(Transform canvas)
    {
        GameObject go = Build.UI("Crosshair", canvas);
        go.With<CanvasGroup>();
        // The Animation is added before the Crosshair component, so the clips already exist when
        // Crosshair is configured.
        go.With<Animation>(a =>
        {
            a.AddClip(new AnimationClip("CrosshairFire", 0.25f), "CrosshairFire");
            a.AddClip(new AnimationClip("CrosshairCharge", 1f), "CrosshairCharge");
        });
        Transform t = go.transform;
        go.With<Crosshair>(c =>
        {
            // The parts are built inside the configure callback, so each image is created and
            // assigned in the same step.
            c.Distance = 150;
            c.EnergyRing = Build.Image("EnergyRing", t);
            c.Triborder = Build.Image("Triborder", t);
            c.Triline1 = Build.Image("Triline1", t);
            c.Triline2 = Build.Image("Triline2", t);
            c.Triline3 = Build.Image("Triline3", t);
            c.CircleCenter = Build.Image("CircleCenter", t);
            c.Tricenter = Build.Image("Tricenter", t);
            c.Ring = Build.Image("Ring", t);
            c.Indicator = Build.Image("Indicator", t);
        });
    }

    /// <summary>
    /// Builds a joystick base sprite with a child Stick image, whose RectTransform the
    /// VirtualJoystick moves.
    /// </summary>
    private static VirtualJoystick Joystick(string name, Transform canvas, bool shooting)
    {
        GameObject go = Build.UI(name, canvas);
        go.With<Image>(i => i.sprite = Build.Sprite("JoystickBase"));
        go.With<CanvasGroup>();
        RectTransform stick = Build.Image("Stick", go.transform).rectTransform;
        return go.With<VirtualJoystick>(j =>
        {
            j.IsShootingJoystick = shooting;
            // The stick may move at most 50 from the centre of the base.
            j.RelativeMaxStickDistance = 50;
            j.StickRect = stick;
        });
    }

    /// <summary>
    /// A 380 by 40 bar holding a slider that starts full (value 1). Its fill image and HP text are
    /// handed to PlayerHPBar.
    /// </summary>
    private static void HPBar(Transform canvas)
    {
        GameObject bar = Build.UI("HPBar", canvas);
        // Rect() returns the RectTransform whose sizeDelta sets the bar's width and height.
        bar.Rect().sizeDelta = new Vector2(380, 40);
        GameObject slider = Build.UI("HPSlider", bar.transform);
        slider.With<Slider>(s => s.value = 1);
        Image fill = Build.Image("Fill", slider.transform);
        Text text = Build.Text("HPText", slider.transform);
        // PlayerHPBar sits on the slider object itself, not on the outer bar.
        slider.With<PlayerHPBar>(p =>
        {
            p.TextComponent = text;
            p.FillImage = fill;
        });
    }

    /// <summary>
    /// The ability button holds a fading indicator (with a CanvasGroup), its circle image and a
    /// text.
    /// </summary>
    private static void AbilityButton(Transform canvas)
    {
        Button button = Build.Button("AbilityButton", canvas);
        GameObject indicator = Build.UI("Indicator", button.transform);
        indicator.With<CanvasGroup>();
        Image circle = Build.Image("IndicatorCircle", indicator.transform);
        Text text = Build.Text("IndicatorText", button.transform);
        button.gameObject.With<AbilityButton>(a =>
        {
            // The CanvasGroup added one line earlier is fetched back with GetComponent.
            a.Indicator = indicator.GetComponent<CanvasGroup>();
            a.IndicatorCircle = circle;
            a.IndicatorText = text;
        });
    }

    /// <summary>
    /// Stars (BackgroundRenderer) and a planet with a moon in parallax, and drifting dust whose particles turn
    /// with it.
    /// </summary>
    private static void Background()
    {
        // The stars sit at z 10, behind the planet and moon at z 5.
        GameObject stars = Build.Object("Stars");
        stars.transform.position = new Vector3(0, 0, 10);
        stars.With<BackgroundRenderer>(b =>
        {
            b.Prefab = star;
            b.Lifetime = new BackgroundRenderer.Range { Min = 4, Max = 8 };
            b.Speed = new BackgroundRenderer.Range { Min = 0.1f, Max = 0.5f };
            // Each Range gives a Min and Max pair; the star's lifetime, speed, rotation and size
            // come from within them.
            b.Rotation = new BackgroundRenderer.Range { Min = -30, Max = 30 };
            b.Size = new BackgroundRenderer.Range { Min = 0.1f, Max = 0.4f };
            b.Delay = 0.5f;
        });
        // Parallax ratios differ: 0.9 for the stars and 0.7 for the planet. The moon has no
        // Parallax of its own; it moves through MoveSequencer around the planet.
        stars.With<Parallax>(p => p.Ratio = 0.9f);

        GameObject planet = Build.Object("Planet");
        // The moon starts 6 units to the right of the planet, and the planet's transform is its
        // orbit target.
        planet.transform.position = new Vector3(20, 10, 5);
        planet.With<SpriteRenderer>(r => r.sprite = Build.Sprite("Planet"));
        planet.With<Parallax>(p => p.Ratio = 0.7f);
        planet.With<RotateSequencer>(r => r.Speed = 3);
        GameObject moon = Build.Object("Moon");
        moon.transform.position = new Vector3(26, 10, 5);
        moon.With<SpriteRenderer>(r => r.sprite = Build.Sprite("Moon"));
        moon.With<MoveSequencer>(m =>
        {
            m.OrbitTarget = planet.transform;
            m.Speed = 0.2f;
        });

        GameObject dust = Build.Object("SpaceDust");
        dust.With<ParticleSystem>();
        // The dust's rotation speed is 20, with an acceleration of 10 and a change time of 1.
        // RotateTrail is added after the rotation component on the same object.
        dust.With<RotateSequencer>(r =>
        {
            r.Speed = 20;
            r.Accel = 10;
            r.ChangeTime = 1;
        });
        dust.With<RotateTrail>();

        // Radio chatter as the level opens.
        GameObject chatter = Build.Object("RadioChatter");
        // The AudioSource is added first, on the same object as RandomSoundPlayer, which plays one
        // of the two chatter clips at volume 0.5.
        chatter.With<AudioSource>();
        chatter.With<RandomSoundPlayer>(r =>
        {
            r.Clips = new[] { StartScene.Sound("Chatter1"), StartScene.Sound("Chatter2") };
            r.Volume = 0.5f;
        });
    }

    /// <summary>
    /// The pause window (hidden): mission, wave, score, best and expert goal; continue, main menu and restart
    /// with a confirmation; volume, music, control mode and stick settings, screen scale, auto-aim.
    /// </summary>
    private static PauseWindow PauseWindow(Transform canvas)
    {
        GameObject go = Build.UI("PauseWindow", canvas);
        // The window is hidden twice over: the object is inactive and its CanvasGroup alpha is 0.
        go.SetActive(false);
        go.With<CanvasGroup>(g => g.alpha = 0);
        Transform t = go.transform;
        var ui = new PauseWindow.UIReference
        {
            WaveTitle = Build.Text("WaveTitle", t),
            WaveNumber = Build.Text("WaveNumber", t),
            CurrentScore = Build.Text("CurrentScore", t),
            PersonalBest = Build.Text("PersonalBest", t),
            ExpertGoal = Build.Text("ExpertGoal", t),
            ExpertReachedLayer = Build.Text("ExpertReached", t, "EXPERT REACHED").gameObject,
            ContinueButton = Build.Button("ContinueButton", t, null, "CONTINUE"),
            MainMenuButton = Build.Button("MainMenuButton", t, null, "MAIN MENU"),
            RestartButton = Build.Button("RestartButton", t, null, "RESTART"),
        };
        // "EXPERT REACHED" starts inactive.
        ui.ExpertReachedLayer.SetActive(false);
        GameObject confirmation = Build.UI("Confirmation", t);
        confirmation.SetActive(false);
        // The confirmation is hidden the same way as the window (inactive, alpha 0), and its
        // CanvasGroup is stored in the references.
        ui.ConfirmationGroup = confirmation.With<CanvasGroup>(g => g.alpha = 0);
        ui.ConfirmationQuestion = Build.Text("Question", confirmation.transform);
        ui.YesButton = Build.Button("YesButton", confirmation.transform, null, "YES");
        ui.NoButton = Build.Button("NoButton", confirmation.transform, null, "NO");
        ui.VolumeSlider = Build.UI("VolumeSlider", t).With<Slider>();
        ui.MusicToggle = Build.UI("MusicToggle", t).With<Toggle>(x => x.isOn = true); // on, as Unity creates it
        PauseWindow window = go.With<PauseWindow>(w => w.UIReferences = ui);
        // The listeners can only be added once the PauseWindow component exists, because they
        // point at its methods.
        ui.VolumeSlider.onValueChanged.AddListener(window.SetSoundVolume);
        ui.MusicToggle.onValueChanged.AddListener(window.MusicToggle);
        // The control settings are built as children of the pause window.
        ControlSettings(t);

        // The resolution dropdown and the auto-aim toggle come after the control settings, inside
        // the pause window.
        GameObject resolution = Build.UI("ResolutionDropdown", t);
        resolution.With<Dropdown>();
        resolution.With<ResolutionDropdown>();
        GameObject autoAim = Build.UI("AutoAimToggle", t);
        autoAim.With<Toggle>();
        Text onOff = Build.Text("OnOffText", autoAim.transform, "AUTO AIM OFF");
        autoAim.With<AutoAimToggle>(a => a.OnOffText = onOff);
        return window;
    }

    /// <summary>
    /// Three mode toggles in a group, the stick size, and per mode a panel (ContentSwitch): the fixed sticks'
    /// distances from the corners, or a note for the sticks that appear where the finger lands.
    /// </summary>
    private static void ControlSettings(Transform parent)
    {
        // The ToggleGroup is added before the toggles so that each toggle can join it in its
        // configure callback.
        GameObject go = Build.UI("ControlSetting", parent);
        ToggleGroup group = go.With<ToggleGroup>();
        ControlSetting setting = go.With<ControlSetting>();
        string[] modes = { "FixedModeToggle", "DynamicModeToggle", "MoveableModeToggle" };
        var toggles = new Toggle[modes.Length];
        for (int i = 0; i < modes.Length; i++)
        {
            // The copy is needed because a C# for loop shares one i across iterations. Without it,
            // every listener would see 3 when it runs.
            int mode = i;
            toggles[i] = Build.UI(modes[i], go.transform).With<Toggle>(x => x.group = group);
            // Only a toggle turning on changes the mode. A toggle turning off within the group is
            // ignored, so each switch changes the mode once.
            toggles[i].onValueChanged.AddListener(on =>
            {
                if (on)
                {
                    setting.ChangeControlMode(mode);
                }
            });
        }
        Transform fixedPanel = Panel("FixedSettings", go.transform, null);
        // The fixed panel's distance sliders run from 40 to 400 vertically and 40 to 600
        // horizontally. The size slider, 64 to 250, sits outside the panels and applies to every
        // mode.
        setting.VerticalSlider = SettingSlider("VerticalSlider", fixedPanel, 40, 400, setting.ChangeVerticalDistance);
        setting.HorizontalSlider = SettingSlider("HorizontalSlider", fixedPanel, 40, 600, setting.ChangeHorizontalDistance);
        // The toggles go into ControlSetting in the mode order 0, 1 and 2, which also matches the
        // order of the ContentSwitch contents.
        setting.JoystickSizeSlider = SettingSlider("JoystickSizeSlider", go.transform, 64, 250, setting.ChangeSize);
        setting.FixedModeToggle = toggles[0];
        setting.DynamicModeToggle = toggles[1];
        setting.MoveableModeToggle = toggles[2];
        Transform dynamicPanel = Panel("DynamicInfo", go.transform, "THE STICKS APPEAR WHERE YOU TOUCH");
        Transform moveablePanel = Panel("MoveableInfo", go.transform, "THE STICKS FOLLOW YOUR FINGER");
        // After ControlSetting, so that its OnEnable sets the index this one's OnEnable reveals.
        setting.SwitchComponent = go.With<ContentSwitch>(s => s.Contents = new[]
        {
            new ContentSwitch.Content { ContentGroup = fixedPanel.GetComponent<CanvasGroup>() },
            new ContentSwitch.Content { ContentGroup = dynamicPanel.GetComponent<CanvasGroup>() },
            new ContentSwitch.Content { ContentGroup = moveablePanel.GetComponent<CanvasGroup>() },
        });
    }

    /// <summary>
    /// Each panel starts inactive and has a CanvasGroup for ContentSwitch to show. A null note
    /// leaves the panel without text, as the fixed panel is.
    /// </summary>
    private static Transform Panel(string name, Transform parent, string note)
    {
        GameObject panel = Build.UI(name, parent);
        panel.SetActive(false);
        panel.With<CanvasGroup>();
        // Only the two info panels pass a note.
        if (note != null)
        {
            Build.Text("Note", panel.transform, note);
        }
        return panel.transform;
    }

    /// <summary>
    /// Wraps a slider with a minimum and maximum. Every value change calls changed.
    /// </summary>
    private static Slider SettingSlider(string name, Transform parent, float min, float max, UnityEngine.Events.UnityAction changed)
    {
        Slider slider = Build.UI(name, parent).With<Slider>(s =>
        {
            s.minValue = min;
            s.maxValue = max;
        });
        // The new value is dropped because changed takes no argument.
        slider.onValueChanged.AddListener(v => changed());
        return slider;
    }

    /// <summary>
    /// The end window (hidden): header, score and best, expert goal, the reward rows and their total, the
    /// Solarite tally, the banners, and the shop, continue and bonus buttons.
    /// </summary>
    private static GameObject EndWindow(Transform canvas)
    {
        // The end window starts inactive. Its Dimmer image begins as fully transparent black.
        GameObject go = Build.UI("EndGameWindow", canvas);
        go.SetActive(false);
        go.With<CanvasGroup>();
        Transform t = go.transform;
        var ui = new EndGameWindow.UIReference();
        ui.Dimmer = Build.Image("Dimmer", t);
        // Alpha 0 keeps the dimmer invisible until EndGameWindow changes its colour.
        ui.Dimmer.color = new Color(0, 0, 0, 0);
        ui.HeaderTitle = Build.Text("HeaderTitle", t);
        ui.HeaderMissionTitle = Build.Text("HeaderMissionTitle", t);
        ui.HeaderMissionNumber = Build.Text("HeaderMissionNumber", t);
        ui.Emblem = Build.Image("Emblem", t);
        ui.ScoreCurrentScore = Build.Text("Score", t);
        ui.ScoreHighestScore = Build.Text("HighScore", t);
        ui.ExpertGoalGroup = Group("ExpertGoal", t);
        ui.ExpertGoalValue = Build.Text("Value", ui.ExpertGoalGroup.transform);
        // The achieved stamp gets its own CanvasGroup, which is stored as the layer.
        ui.ExpertGoalAchievedLayer = Build.Image("AchievedStamp", ui.ExpertGoalGroup.transform).gameObject.With<CanvasGroup>();
        // Row returns the row's CanvasGroup and fills the value text through the out parameter, so
        // each group and its value are set in one line.
        ui.RewardsClearGroup = Row("ClearReward", t, "CLEAR", out ui.RewardsClearValue);
        ui.RewardsScoreGroup = Row("ScoreReward", t, "SCORE", out ui.RewardsScoreValue);
        ui.RewardsFirstClearGroup = Row("FirstClearReward", t, "FIRST CLEAR", out ui.RewardsFirstClearValue);
        ui.RewardsExpertClearGroup = Row("ExpertReward", t, "EXPERT", out ui.RewardsExpertClearValue);
        ui.RewardsTotalGroup = Row("TotalReward", t, "TOTAL", out ui.RewardsTotalValue);
        ui.SolaritesCounter = Group("Solarites", t);
        ui.SolaritesCounterValue = Build.Text("Value", ui.SolaritesCounter.transform);
        ui.NavigationGroup = Group("Navigation", t);
        ui.ShopButton = Build.Button("ShopButton", ui.NavigationGroup.transform, null, "SHOP");
        ui.ContinueButton = Build.Button("ContinueButton", ui.NavigationGroup.transform, null, "CONTINUE");
        ui.FreeSolariteButton = Build.Button("FreeSolariteButton", ui.NavigationGroup.transform, null, "+500 SOLARITES");
        // The free Solarite button starts inactive.
        ui.FreeSolariteButton.gameObject.SetActive(false);
        // Each banner starts inactive with alpha 0.
        ui.FirstClearBanner = Banner("FirstClearBanner", t, "FIRST CLEAR");
        ui.NewHighScoreBanner = Banner("NewHighScoreBanner", t, "NEW HIGH SCORE");
        ui.ExpertClearBanner = Banner("ExpertClearBanner", t, "EXPERT CLEAR");
        ui.EndlessUnlockBanner = Banner("SurvivalUnlockBanner", t, "SURVIVAL STAGE UNLOCKED");
        // The EndGameWindow component receives the references, both emblem sprites and the flash
        // sound.
        go.With<EndGameWindow>(w =>
        {
            w.UIReferences = ui;
            w.VictoryEmblem = Build.Sprite("VictoryEmblem");
            w.ExpertEmblem = Build.Sprite("ExpertEmblem");
            w.FlashSound = StartScene.Sound("Flash");
        });
        return go;
    }

    /// <summary>
    /// Gives a named UI object a CanvasGroup and returns it. Row and Banner build on it.
    /// </summary>
    private static CanvasGroup Group(string name, Transform parent)
    {
        return Build.UI(name, parent).With<CanvasGroup>();
    }

    /// <summary>
    /// A row holds a fixed Label text and an empty Value text.
    /// </summary>
    private static CanvasGroup Row(string name, Transform parent, string label, out Text value)
    {
        CanvasGroup row = Group(name, parent);
        Build.Text("Label", row.transform, label);
        value = Build.Text("Value", row.transform);
        return row;
    }

    /// <summary>
    /// A banner holds one text. It starts at alpha 0 and inactive.
    /// </summary>
    private static CanvasGroup Banner(string name, Transform parent, string text)
    {
        CanvasGroup banner = Group(name, parent);
        banner.alpha = 0;
        Build.Text("Text", banner.transform, text);
        // Setting alpha before deactivating keeps the banner transparent when it is later turned
        // back on.
        banner.gameObject.SetActive(false);
        return banner;
    }

    /// <summary>
    /// Three instruction panels shown one after another; the pause button waits for them.
    /// </summary>
    private static void Tutorial(Transform canvas, Button pauseButton)
    {
        // The three panels are images under one Tutorial object, each with a CanvasGroup at alpha
        // 0.
        GameObject go = Build.UI("Tutorial", canvas);
        string[] panels = { "TutorialMove", "TutorialAim", "TutorialAbility" };
        var groups = new CanvasGroup[panels.Length];
        for (int i = 0; i < panels.Length; i++)
        {
            // The panel order is move, aim, ability, and the groups array keeps that order.
            groups[i] = Build.Image(panels[i], go.transform).gameObject.With<CanvasGroup>(g => g.alpha = 0);
        }
        go.With<TutorialController>(c =>
        {
            c.Groups = groups;
            // TutorialController receives a Delay of 3 along with the pause button it holds.
            c.Delay = 3;
            c.PauseButton = pauseButton;
        });
    }
}
