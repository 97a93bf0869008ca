// Job tests for the start: splash to the main menu, the save created then loaded back, the loading screen.
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test gets its own directory from NewDataDir and passes it to Host.Start, so files written
/// by one test do not meet another; the second test starts the host twice on one directory to read
/// back what the first run wrote.
/// </summary>
public class StartTests : EngineTest
{
    [Fact]
    public void FirstLaunchCreatesTheSaveAndOpensTheMainMenu()
    {
        string dir = NewDataDir();
        Host.Start(dir);
        // Right after Host.Start the "start" scene is active; one second later the splash
        // animation is playing, and by four seconds in all the main menu has taken over.
        Assert.Equal("start", Engine.ActiveSceneName);
        Host.Wait(1);
        Assert.True(UnityEngine.Object.FindObjectOfType<SplashScreen>().AnimComp.isPlaying);
        Host.Wait(3);

        // The first launch writes both files into the given directory, with their names as they
        // stand.
        Assert.True(File.Exists(Path.Combine(dir, "hikuwwwwwwwww.ls")));
        Assert.True(File.Exists(Path.Combine(dir, "preffe")));
        // Expected new save: RedFalcon at level 1, three weapons, two devastations, two
        // restorations, and only the first mission of chapter 0 unlocked.
        SaveData save = DataManager.instance.ActiveSaveData;
        Assert.Equal("RedFalcon", save.ActiveShip);
        Assert.Equal(1, save.Ships["RedFalcon"]);
        Assert.Equal(new[] { "PulseGun", "TriwayGun", "EnergyMortar" }, save.Weapons);
        Assert.Equal(new[] { "PlasmaBurst", "PulseSpiral" }, save.ActiveDevastation);
        Assert.Equal(new[] { "Heal", "Regenerate" }, save.ActiveRestoration);
        Assert.True(DataManager.instance.ChapterList[0].Missions[0].IsUnlocked);
        Assert.False(DataManager.instance.ChapterList[0].Missions[1].IsUnlocked);

        // Host.Show's text begins with the scene line, ended by a newline.
        Assert.StartsWith("scene: mainmenu\n", Host.Show());
        Assert.Equal("MainMenu", MenuManager.instance.ActiveLayer.LayerObject.name);
    }

    [Fact]
    public void SecondLaunchLoadsTheSave()
    {
        string dir = NewDataDir();
        Host.Start(dir);
        Host.Wait(3);
        // The save and the settings are written by separate calls, so each value needs its own
        // write to be there after the relaunch.
        DataManager.instance.ActiveSaveData.Solarites = 1234;
        DataManager.instance.SaveData();
        DataManager.instance.ActiveSettings.ControlMode = 2;
        DataManager.instance.SavePrefs();

        Host.Start(dir);
        Host.Wait(3);
        Assert.Equal(1234, DataManager.instance.ActiveSaveData.Solarites);
        Assert.Equal(2, DataManager.instance.ActiveSettings.ControlMode);
        // Values the test never touched also come back from the files.
        Assert.Equal(3, DataManager.instance.ActiveSaveData.Weapons.Count);
        Assert.Equal(1, DataManager.instance.GetShipData("RedFalcon").CurrentLevel);

        // Clean starts the save over, and a later save keeps it so.
        DataManager.instance.Clean();
        // Without this SaveData the cleared save would not be written, and the relaunch would load
        // 1234 again.
        DataManager.instance.SaveData();
        Host.Start(dir);
        Host.Wait(3);
        Assert.Equal(0, DataManager.instance.ActiveSaveData.Solarites);
    }

    [Fact]
    public void ChangeSceneGoesThroughTheLoadingScreen()
    {
        Host.Start(NewDataDir());
        Host.Wait(4);
        GameManager.instance.ChangeScene(0, 0);
        // ChangeScene does not switch at once: the loading screen is active only after two frames.
        Engine.Step();
        Engine.Step();
        Assert.Equal("loadingscreen", Engine.ActiveSceneName);
        var loading = UnityEngine.Object.FindObjectOfType<LoadingScreen>();
        // The tip shown is one of the sprites in the screen's TipsList.
        Assert.Contains(loading.RandomTipsImage.sprite, loading.TipsList);

        float bar = 0;
        // Up to 60 frames are stepped while the loading screen is active; bar keeps the last value
        // read before the switch, so the check below needs progress to show before the level
        // loads, and the level to load within 60 frames.
        for (int frame = 0; frame < 60 && Engine.ActiveSceneName == "loadingscreen"; frame++)
        {
            bar = loading.LoadingBar.value;
            Engine.Step();
        }
        Assert.True(bar > 0);
        Assert.Equal("level_1_1", Engine.ActiveSceneName);
        // The arguments (0, 0) lead to level_1_1 with currentChapter 0, and the game counts as
        // in-game.
        Assert.Equal(0, GameManager.instance.currentChapter);
        Assert.False(GameManager.instance.IsNotInGame);
    }
}
