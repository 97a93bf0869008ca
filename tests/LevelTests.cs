// Job tests for the level scenes (waves, score and chain, HUD and effects, tutorial, pause, end of a game) driven
// through the host, and rule tests for what they rest on: wave strings and chance bounds, rewards and unlocks,
// the chain.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class LevelTests : EngineTest
{
    /// <summary>
    /// Launches the game, lets the save be changed, then starts a level (chapter -1: a survival stage) as the
    /// mission preview does, through the loading screen.
    /// </summary>
    private static void Play(int chapter, int mission, Action<SaveData> save = null, string dir = null)
    {
        Host.Start(dir ?? NewDataDir());
        Host.Wait(5);
        if (save != null)
        {
            save(DataManager.instance.ActiveSaveData);
            DataManager.instance.SaveData();
        }
        GameManager.instance.ChangeScene(chapter, mission);
        Host.Wait(0.2f);
        Assert.Equal(chapter < 0 ? "levelSurvival_" + (mission + 1) : string.Format("level_{0}_{1}", chapter + 1, mission + 1), Engine.ActiveSceneName);
    }

    // Mission 1-1 cleared (no tutorial, 1-2 open) and the first survival stage open.
    private static void Cleared(SaveData save)
    {
        save.UnlockNextMission(0, 0);
        save.SavedSurvivalData.Add(new SaveData.SurvivalStats());
    }

    private static bool WaitFor(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds && !condition(); t += 0.25f)
        {
            Host.Wait(0.25f);
        }
        return condition();
    }

    private static string Line(string path)
    {
        string line = Host.Show().Split('\n').FirstOrDefault(l => l.StartsWith(path + ": "));
        return line == null ? null : line.Substring(path.Length + 2);
    }

    private static PlayerShip Ship
    {
        get { return GameManager.instance.Player; }
    }

    // A hit that the shield does not stop.
    private static void Hit(int damage)
    {
        Ship.IsInvulnerable = false;
        Ship.DamagePlayer(damage);
    }

    private static bool EndShown
    {
        get { return WaveManager.instance.EndGameWindowComponent.gameObject.activeSelf; }
    }

    // ---- Job tests ----

    [Fact]
    public void WavesAreAnnouncedSpawnAtTheBorderEndWhenClearedAndTheLastOneWins()
    {
        Play(0, 1, Cleared);
        Assert.Equal("WAVE 1", Line("HUD/WaveInfo/WaveText"));
        Host.Wait(1.6f);
        GameObject first = EnemyManager.instance.ActiveEnemies.First();
        Assert.Equal(60f, Math.Max(Math.Abs(first.transform.position.x), Math.Abs(first.transform.position.y)), 0);
        Assert.True(WaitFor(() => WaveManager.instance.CurrentWave == 2, 40));
        Assert.Equal(0, EnemyManager.instance.CurrentTotalEnemyValues);
        Assert.Equal("LAST WAVE", Line("HUD/WaveInfo/WaveText"));
        Assert.True(WaitFor(() => EndShown, 40));
        Assert.Equal("MISSION SUCCESS", Line("HUD/EndGameWindow/HeaderTitle"));

        // Survival: random groups spend a reserve that grows each wave; the ship's end ends the stage.
        Play(-1, 0, Cleared);
        Assert.Equal("WAVE 1", Line("HUD/WaveInfo/WaveText"));
        Host.Wait(4);
        Assert.True(WaveManager.instance.SpawnReserve <= 0);
        Assert.True(WaitFor(() => WaveManager.instance.CurrentWave == 2, 60));
        Assert.Equal(4 + 6 * 2, WaveManager.instance.SpawnReserve);
        Assert.True(WaitFor(() =>
        {
            if (Ship.gameObject.activeSelf && Ship.CurrentHealth > 0)
            {
                Hit(100000);
            }
            return EndShown;
        }, 10));
        Assert.Equal("SURVIVED UP TO WAVE 2", Line("HUD/EndGameWindow/HeaderTitle"));
    }

    [Fact]
    public void KillsScoreByWaveAndChainTheChainNamesRiseAndAHitBreaksIt()
    {
        Play(0, 1, Cleared);
        Assert.True(WaitFor(() => ScoreManager.instance.Score > 0, 20));
        Assert.True(WaitFor(() => Line("HUD/Score/Multiplier/MultiplierLabel") == "NICE", 40));
        Assert.Equal(ScoreManager.instance.Score.ToString("n", IntFormatter.SpaceSeparator()), Line("HUD/Score/ScoreValue"));
        int multiplier = int.Parse(Line("HUD/Score/Multiplier/MultiplierValue"));
        Assert.True(multiplier >= 4);

        Host.Wait(0.1f);
        Hit(1);
        Assert.True(int.Parse(Line("HUD/Score/Multiplier/MultiplierValue")) <= multiplier - 2);
        Assert.Equal("", Line("HUD/Score/Multiplier/MultiplierLabel"));
    }

    [Fact]
    public void HudShowsHealthIndicatorsAbilityAndFollowsTheShip()
    {
        var log = new System.IO.StringWriter();
        System.IO.TextWriter stdout = Console.Out;
        Play(0, 1, save => { Cleared(save); Console.SetOut(log); });
        Console.SetOut(stdout);
        // The warp-in: a white flash on channel 1 (over the ship's cyan one), a camera shake, radio chatter; the
        // canvas gets the main camera, and CanvasFix's re-activation after the load leaves its log line.
        Assert.Equal(1f, ScreenFader.instance.FadeChannel[1].GetComponent<UnityEngine.UI.Image>().color.r);
        Assert.True(((Vector2)Camera.main.transform.position).magnitude > 0.05f);
        Assert.True(GameObject.Find("RadioChatter").GetComponent<AudioSource>().isPlaying);
        Assert.Same(Camera.main, GameObject.Find("HUD").GetComponent<Canvas>().worldCamera);
        Assert.Contains("ASASA", log.ToString());
        Assert.Equal("1000/1000", Line("HUD/HPBar/HPSlider/HPText"));
        Assert.NotNull(ScreenFader.instance.FadeChannel[0]);
        // Six prewarmed stars and the first of one every half second.
        Assert.Equal(7, GameObject.Find("Stars").transform.childCount);

        // Enemies get an edge marker, visible while they are off screen.
        Host.Wait(1.8f);
        EnemyIndicatorSystem indicators = EnemyIndicatorSystem.instance;
        Assert.Equal(EnemyManager.instance.DamageableObjects.Count, indicators.indicatorSets.Count);
        Assert.Equal(1f, indicators.indicatorSets[0].IndicatorSprite.color.a);

        // A finger on the left half moves the ship; the camera, the target and the ship marker follow.
        Host.Mouse(300, 300, "down");
        Host.Mouse(500, 300, "move");
        Host.Wait(1);
        Host.Mouse(500, 300, "up");
        Assert.True(Ship.transform.position.x > 3);
        Assert.True(Camera.main.transform.position.x > 1);
        Assert.Equal(Ship.transform.position, Object.FindObjectOfType<ShipIndicator>().transform.position);

        // The background: stars and planet lag the camera (parallax 0.9, 0.7), the planet turns and the moon orbits
        // it up, the dust turns and its particles' start rotation follows.
        Transform planet = GameObject.Find("Planet").transform, moon = GameObject.Find("Moon").transform, dust = GameObject.Find("SpaceDust").transform;
        float x = Camera.main.transform.position.x;
        Assert.Equal((0.9f * x, 20 + 0.7f * x), (GameObject.Find("Stars").transform.position.x, planet.position.x));
        Assert.True(planet.eulerAngles.z > 5 && dust.eulerAngles.z > 5);
        Assert.True(moon.position.y - planet.position.y > 2);
        Assert.Equal(-dust.eulerAngles.z * Mathf.Deg2Rad, dust.GetComponent<ParticleSystem>().startRotation, 0.01f);
        Assert.True(GameObject.Find("Stars").transform.childCount > 10);

        // A hit: health bar and a red flash.
        Hit(100);
        Host.Wait(0.1f);
        Assert.Equal("900/1000", Line("HUD/HPBar/HPSlider/HPText"));
        Assert.NotNull(ScreenFader.instance.FadeChannel[0]);

        // The ability: ready from the start, used, cooling down.
        Assert.Equal("ABILITY READY", Line("HUD/AbilityButton/IndicatorText"));
        Host.Click("AbilityButton");
        Assert.True(Ship.GetComponent<ShipActiveAbility>().CooldownProgress < 1);
        Host.Click("AbilityButton");
        Assert.Equal("ABILITY COOLDOWN", Line("HUD/AbilityButton/IndicatorText"));

        // The dust's turn swings between plus and minus 20 degrees a second, its speed changing smoothly.
        float last = dust.eulerAngles.z, step = 0;
        for (int i = 0; i < 12 * 60; i++)
        {
            Engine.Step();
            float next = Mathf.DeltaAngle(last, dust.eulerAngles.z);
            Assert.True(i == 0 || Mathf.Abs(next - step) < 0.01f, $"turn step {step} -> {next}");
            (last, step) = (dust.eulerAngles.z, next);
        }
    }

    [Fact]
    public void TutorialHoldsTheWavesOfMissionOneUntilItIsFirstCleared()
    {
        string dir = NewDataDir();
        Play(0, 0, null, dir);
        Assert.NotNull(GameObject.Find("Tutorial"));
        Host.Wait(11);
        Assert.Equal(0, WaveManager.instance.CurrentWave);
        Assert.Contains("[HUD/PauseButton] (off)", Host.Show());
        Host.Wait(1.5f);
        Assert.Equal("WAVE 1", Line("HUD/WaveInfo/WaveText"));
        Assert.Contains("[HUD/PauseButton]\n", Host.Show());

        // Once mission 1-1 is cleared its waves start at once; other missions have no tutorial.
        Play(0, 0, Cleared, dir);
        Assert.Equal(1, WaveManager.instance.CurrentWave);
        Play(0, 1, null, dir);
        Assert.Null(GameObject.Find("Tutorial"));
    }

    [Fact]
    public void PauseShowsTheMissionContinuesRestartsOrLeavesAndKeepsSettings()
    {
        string dir = NewDataDir();
        Play(0, 1, Cleared, dir);
        Host.Wait(1);
        Host.Key(KeyCode.Escape);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("1 - 2 :: Scouts", Line("HUD/PauseWindow/WaveTitle"));
        Assert.Equal("WAVE 1", Line("HUD/PauseWindow/WaveNumber"));
        Assert.Equal("0", Line("HUD/PauseWindow/CurrentScore"));
        Assert.Equal("0", Line("HUD/PauseWindow/PersonalBest"));
        Assert.Equal("6 000", Line("HUD/PauseWindow/ExpertGoal"));
        float time = Time.time;
        Host.Wait(1);
        Assert.Equal(time, Time.time);

        // Settings: volume, music, control mode (saved when the game goes on), screen scale.
        Host.Slider("VolumeSlider", 0.3f);
        Assert.Equal(0.3f, AudioListener.volume);
        Host.Toggle("MusicToggle", false);
        Assert.False(Camera.main.GetComponent<AudioSource>().enabled);
        Assert.NotNull(Line("HUD/PauseWindow/ControlSetting/DynamicInfo/Note"));
        Host.Toggle("MoveableModeToggle", true);
        Assert.Equal(2, InputManager.instance.ControlMode);
        Host.Wait(0.5f);
        Assert.NotNull(Line("HUD/PauseWindow/ControlSetting/MoveableInfo/Note"));
        Assert.Null(Line("HUD/PauseWindow/ControlSetting/DynamicInfo/Note"));
        Host.Slider("JoystickSizeSlider", 200);
        Assert.Equal(new Vector2(200, 200), InputManager.instance.MoveJoystick.GetComponent<RectTransform>().sizeDelta);
        Host.Toggle("AutoAimToggle", true);
        Assert.False(InputManager.instance.UseAutoAim);
        Host.Dropdown("ResolutionDropdown", 1);
        Assert.Equal(1440, Screen.width);
        Host.Click("ContinueButton");
        Assert.Equal(1, Time.timeScale);
        Host.Wait(1);
        Assert.Null(Line("HUD/PauseWindow/WaveTitle"));

        // The app going to the background pauses, Escape goes on; main menu and restart ask first.
        Host.Background();
        Assert.True(TimeManager.instance.IsPaused);
        Host.Key(KeyCode.Escape);
        Assert.False(TimeManager.instance.IsPaused);
        Host.Wait(1);
        Host.Background();
        Host.Click("MainMenuButton");
        Assert.Contains("Confirmation/Question: YOUR CURRENT PROGRESS WILL BE LOST\nARE YOU SURE RETURNING TO THE MAIN MENU?", Host.Show());
        Host.Click("NoButton");
        Host.Wait(0.5f);
        Assert.Null(Line("HUD/PauseWindow/Confirmation/Question"));
        Host.Click("RestartButton");
        Host.Click("YesButton");
        Host.Wait(0.5f);
        Assert.Equal("level_1_2", Engine.ActiveSceneName);
        Assert.Equal(1, Time.timeScale);

        // A pause on the frame where the dust's turn passes its top speed opens the window, and frames go on.
        RotateSequencer dust = GameObject.Find("SpaceDust").GetComponent<RotateSequencer>();
        FieldInfo deltaAngle = typeof(RotateSequencer).GetField("deltaAngle", BindingFlags.NonPublic | BindingFlags.Instance);
        while (Mathf.Abs((float)deltaAngle.GetValue(dust) + Time.deltaTime * dust.Accel) < dust.Speed)
        {
            Engine.Step();
        }
        Assert.True(Task.Run(() => { Host.Key(KeyCode.Escape); Host.Wait(1); }).Wait(10000), "the pause hangs");
        Assert.Equal("1 - 2 :: Scouts", Line("HUD/PauseWindow/WaveTitle"));
        Host.Key(KeyCode.Escape);
        Assert.Equal(1, Time.timeScale);
        Host.Click("PauseButton");
        Host.Click("MainMenuButton");
        Host.Click("YesButton");
        Host.Wait(1);
        Assert.Equal("mainmenu", Engine.ActiveSceneName);

        Host.Start(dir);
        Assert.Equal(2, DataManager.instance.ActiveSettings.ControlMode);
        Assert.Equal(200, DataManager.instance.ActiveSettings.JoystickSize);
        Assert.Equal(0.75f, DataManager.instance.ActiveSettings.ScreenScale);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("GlobalVolume", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("IsMusicOn", 1));
    }

    [Fact]
    public void HpBarPulsesRedBelowAFifthAndTurnsWhiteWhenHealedAboveIt()
    {
        Play(0, 0);
        // Each change below a fifth restarts the red pulse from the colour the last one was rewound to.
        Hit(850);
        Host.Wait(0.3f);
        Hit(50);
        Host.Wait(1);
        UnityEngine.UI.Text text = Host.Find<UnityEngine.UI.Text>("HPText");
        Assert.NotEqual(Color.white, text.color);
        Ship.CurrentHealth = 900;
        Host.Wait(1);
        Assert.Equal("900/1000", text.text);
        Assert.Equal(Color.white, text.color);
    }

    [Fact]
    public void MusicSavedOffIsOffInTheNextLevel()
    {
        Play(0, 1, save => { Cleared(save); PlayerPrefs.SetInt("IsMusicOn", 0); });
        // The pause window applies the saved setting when it opens.
        Host.Key(KeyCode.Escape);
        Assert.False(Host.Find<UnityEngine.UI.Toggle>("MusicToggle").isOn);
        Assert.False(Camera.main.GetComponent<AudioSource>().enabled);
    }

    [Fact]
    public void MissionEndPaysRewardsPlaysTheTallyAndBannersThenReturnsToTheMenu()
    {
        string dir = NewDataDir();
        Play(0, 0, null, dir);
        Assert.True(WaitFor(() => EndShown, 80));
        Assert.Equal("MISSION SUCCESS", Line("HUD/EndGameWindow/HeaderTitle"));
        int score = ScoreManager.instance.Score;
        int reward = 50 + 200 + Mathf.RoundToInt(score * .0015f);
        Assert.Equal(reward.ToString(), Line("HUD/EndGameWindow/TotalReward/Value"));
        Assert.Contains("[HUD/EndGameWindow/Navigation/ContinueButton] (off)", Host.Show());
        Assert.True(WaitFor(() => Line("HUD/EndGameWindow/FirstClearBanner/Text") != null, 5));
        Assert.True(WaitFor(() => Line("HUD/EndGameWindow/NewHighScoreBanner/Text") != null, 3));
        Assert.True(WaitFor(() => Host.Show().Contains("[HUD/EndGameWindow/Navigation/ContinueButton]\n"), 3));
        Assert.Equal(reward.ToString("n", IntFormatter.SpaceSeparator()), Line("HUD/EndGameWindow/Solarites/Value"));

        Host.Click("ContinueButton");
        Assert.Equal("loadingscreen", Engine.ActiveSceneName);
        Host.Wait(1);
        Assert.Equal("mainmenu", Engine.ActiveSceneName);
        Assert.Equal("PlayLayer", MenuManager.instance.ActiveLayer.LayerObject.name);
        SaveData save = DataManager.instance.ActiveSaveData;
        Assert.Equal(reward, save.Solarites);
        Assert.True(save.SavedChapters[0].SavedMissions[0].IsCleared);
        Assert.Equal(score, save.SavedChapters[0].SavedMissions[0].HighScore);
        Assert.Equal(2, save.SavedChapters[0].SavedMissions.Count);

        // A survival stage ends with the ship: its best and last wave are saved; the shop is one tap away.
        Play(-1, 0, Cleared, dir);
        Host.Wait(3);
        ScoreManager.instance.AddScore(500);
        Assert.True(WaitFor(() =>
        {
            if (Ship.gameObject.activeSelf && Ship.CurrentHealth > 0)
            {
                Hit(100000);
            }
            return EndShown;
        }, 10));
        Assert.Equal("SURVIVED UP TO WAVE 1", Line("HUD/EndGameWindow/HeaderTitle"));
        Assert.Equal((10 + 2).ToString(), Line("HUD/EndGameWindow/TotalReward/Value"));
        Assert.Equal(500, DataManager.instance.ActiveSaveData.SavedSurvivalData[0].HighScore);
        Assert.Equal(1, DataManager.instance.ActiveSaveData.SavedSurvivalData[0].LastWave);
        Assert.True(WaitFor(() => Host.Show().Contains("[HUD/EndGameWindow/Navigation/ShopButton]\n"), 5));
        Host.Click("ShopButton");
        Host.Wait(1);
        Assert.Equal("StoreLayer", MenuManager.instance.ActiveLayer.LayerObject.name);
    }

    // ---- Rule tests ----

    [Fact]
    public void QueueStringsExpandQuantityEnemyPairsAndBadOnesThrow()
    {
        Play(0, 1, Cleared);
        var queue = new WaveData.QueueData { EnemyGroupStrings = new[] { "2.Drone.3.Gunner", "1.Boss" } };
        queue.InitializeQueue();
        Assert.Equal(new[] { "Drone", "Drone", "Gunner", "Gunner", "Gunner" }, queue.EnemyQueue[0].Select(e => e.name));
        Assert.Equal(new[] { "Boss" }, queue.EnemyQueue[1].Select(e => e.name));
        Assert.True(ObjectManager.instance.IsObjectPooled(Enemies.Boss.gameObject));

        Assert.Throws<IndexOutOfRangeException>(() => new WaveData.QueueData { EnemyGroupStrings = new[] { "2.Drone.3" } }.InitializeQueue());
        Assert.Throws<FormatException>(() => new WaveData.QueueData { EnemyGroupStrings = new[] { "two.Drone" } }.InitializeQueue());
        Assert.Throws<NullReferenceException>(() => new WaveData.QueueData { EnemyGroupStrings = new[] { "1.drone" } }.InitializeQueue());
        Assert.Equal(5f, new WaveData().CacheInterval());

        // Mission data: 1-1 has two waves of Drones, mission 10 ends with the boss.
        Assert.Equal(new[] { "2.Drone", "3.Drone" }, Waves.Campaign(0, 0).Select(w => w.QueueSpawns.EnemyGroupStrings.Single()));
        Assert.Equal("1.Boss", Waves.Campaign(0, 9).Last().QueueSpawns.EnemyGroupStrings[0]);
    }

    [Fact]
    public void RandomGroupsGetChanceRangesAndTheBoundFollowsTheOpenGroups()
    {
        Play(0, 1, Cleared);
        var random = new WaveData.RandomData
        {
            EnemyGroupStrings = new[] { "1.10.3.Drone", "1.5.1.Gunner.1.Drone", "3.0.1.Boss", "4.5.1.Exaworm" },
        };
        random.InitializeEnemyGroups();
        List<WaveData.RandomData.EnemyGroup> groups = random.RandomEnemyGroups;
        Assert.Equal(new[] { 0, 9 }, groups[0].ChanceBound);
        Assert.Equal(new[] { 10, 14 }, groups[1].ChanceBound);
        Assert.Equal(new[] { 15, 19 }, groups[3].ChanceBound);
        Assert.Equal(new[] { 6, 10, 30, 15 }, groups.Select(g => g.GroupValue));
        Assert.Equal(3, groups[2].MinimumWave);
        Assert.Equal(20, random.MaxChanceBound);
        Assert.Equal(14, random.GetChanceBound(1));
        Assert.Equal(0, random.GetChanceBound(3));
        Assert.Equal(20, random.GetChanceBound(4));

        // The survival stages' groups: the first two open at wave 1.
        WaveData.RandomData stage = Waves.Survival(0)[0].RandomSpawns;
        stage.InitializeEnemyGroups();
        Assert.Equal(13, stage.GetChanceBound(1));
        Assert.Equal(21, stage.GetChanceBound(8));
    }

    [Fact]
    public void ChainLevelsRiseWithKillScoreNameTheNearestLabelAndFallOnHits()
    {
        Play(0, 0);
        ScoreManager score = ScoreManager.instance;
        WaveManager.instance.CurrentWave = 1;
        score.AddScore(20, true);
        Assert.Equal(20, score.Score);
        score.AddScore(20, true);
        Assert.Equal(20 + 20 * 3, score.Score);
        Assert.Equal("3", Line("HUD/Score/Multiplier/MultiplierValue"));
        score.AddScore(40, true);
        Assert.Equal(80 + 40 * 5, score.Score);
        Assert.Equal("NICE", Line("HUD/Score/Multiplier/MultiplierLabel"));
        score.AddScore(0, true);
        score.AddScore(-5);
        Assert.Equal(280, score.Score);

        // A hit takes half the chain (at least 2): 4 -> 2, then 2 -> 0, where the wave's multiplier shows.
        score.ScoreOnPlayerHit();
        Assert.Equal("3", Line("HUD/Score/Multiplier/MultiplierValue"));
        Assert.Equal("", Line("HUD/Score/Multiplier/MultiplierLabel"));
        score.ScoreOnPlayerHit();
        Assert.Equal("1", Line("HUD/Score/Multiplier/MultiplierValue"));
        score.AddScore(3000, true);
        Assert.Equal("GODLIKE", Line("HUD/Score/Multiplier/MultiplierLabel"));
        score.ScoreOnPlayerHit();
        Assert.Equal("AMAZING", Line("HUD/Score/Multiplier/MultiplierLabel"));
        // Past the last level's bound the chain stays at that level (99).
        score.AddScore(20000, true);
        Assert.Equal("100", Line("HUD/Score/Multiplier/MultiplierValue"));
        Assert.Equal("GODLIKE", Line("HUD/Score/Multiplier/MultiplierLabel"));
        // The ship's end clears the chain and its label.
        score.ScoreOnPlayerDestroyed();
        Assert.Equal("1", Line("HUD/Score/Multiplier/MultiplierValue"));
        Assert.Equal("", Line("HUD/Score/Multiplier/MultiplierLabel"));
        int before = score.Score;
        score.AddScore(10, false);
        Assert.Equal(before + 10, score.Score);
    }

    [Fact]
    public void LastMissionOpensTheSurvivalStageAndTheNextChapterOnlyOnce()
    {
        Host.Start(NewDataDir());
        Host.Wait(5);
        SaveData save = DataManager.instance.ActiveSaveData;
        for (int m = 0; m < 9; m++)
        {
            save.UnlockNextMission(0, m);
        }
        Assert.Equal(10, save.SavedChapters[0].SavedMissions.Count);
        Assert.Single(save.SavedChapters);
        Assert.Empty(save.SavedSurvivalData);
        save.UnlockNextMission(0, 9);
        Assert.Equal(10, save.SavedChapters[0].SavedMissions.Count);
        Assert.Equal(2, save.SavedChapters.Count);
        Assert.Single(save.SavedChapters[1].SavedMissions);
        Assert.Single(save.SavedSurvivalData);

        // The last chapter's last mission opens its survival stage and no chapter.
        for (int m = 0; m < 10; m++)
        {
            save.UnlockNextMission(1, m);
        }
        Assert.Equal(2, save.SavedChapters.Count);
        Assert.Equal(2, save.SavedSurvivalData.Count);
        DataManager.instance.ReadSaveData();
        Assert.True(DataManager.instance.SurvivalStageList[1].IsUnlocked);
    }

    [Fact]
    public void RewardsClearFirstClearExpertAndScoreAreEachPaidWhenDue()
    {
        Play(0, 9, save =>
        {
            for (int m = 0; m < 9; m++)
            {
                save.UnlockNextMission(0, m);
            }
        });
        Mission mission = DataManager.instance.ChapterList[0].Missions[9];
        Assert.Equal(140, mission.ClearReward);

        // A loss pays the score share only.
        ScoreManager.instance.Score = 20000;
        WaveManager.instance.EndGame(false);
        Assert.Equal(30, DataManager.instance.ActiveSaveData.Solarites);
        Assert.False(mission.IsCleared);

        // First win over the expert goal: clear, first clear, expert, score; the survival stage and chapter 2 open.
        WaveManager.instance.EndGame(true);
        Assert.Equal(30 + 140 + 560 + 1400 + 30, DataManager.instance.ActiveSaveData.Solarites);
        Assert.True(mission.IsCleared && mission.IsExpertReached);
        Assert.Equal(20000, mission.HighScore);
        Assert.True(DataManager.instance.SurvivalStageList[0].IsUnlocked);
        Assert.True(DataManager.instance.ChapterList[1].IsUnlocked);
        Assert.True(WaitFor(() => Line("HUD/EndGameWindow/SurvivalUnlockBanner/Text") != null, 8));

        // Again with less: clear and score only, no new best.
        ScoreManager.instance.Score = 10000;
        int before = DataManager.instance.ActiveSaveData.Solarites;
        WaveManager.instance.EndGame(true);
        Assert.Equal(before + 140 + 15, DataManager.instance.ActiveSaveData.Solarites);
        Assert.Equal(20000, mission.HighScore);
        Assert.Equal("20 000", Line("HUD/EndGameWindow/HighScore"));
    }
}
