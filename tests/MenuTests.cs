// Job tests for the main menu (navigation and dialogs, mission select, ship, power-up loadout, survival list,
// starting a mission) and rule tests for the branches they rest on (locked or open mission box, PUSelector's
// deselect and replace).
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test launches the game through Host and drives the menu by clicking named objects and
/// pressing keys. It then checks either the text dump from Host.Show or the live components and
/// save data.
/// </summary>
public class MenuTests : EngineTest
{
    /// <summary>
    /// Starts the game on the given data directory, or on a new one from NewDataDir when dir is
    /// null, and waits 5 seconds. It returns the directory so a later call can relaunch on the same
    /// saved data after SaveData writes it.
    /// </summary>
    private static string Launch(string dir = null)
    {
        dir = dir ?? NewDataDir();
        Host.Start(dir);
        Host.Wait(5);
        return dir;
    }

    /// <summary>
    /// The one-second wait lets the menu react to the key before the next assertion reads the
    /// screen.
    /// </summary>
    private static void Escape()
    {
        Host.Key(KeyCode.Escape);
        Host.Wait(1);
    }

    /// <summary>
    /// Regex.Escape makes characters such as the parentheses in "MissionBox(Clone)" match literally
    /// instead of forming a group. The result is the number of non-overlapping occurrences.
    /// </summary>
    private static int Count(string text, string part)
    {
        return Regex.Matches(text, Regex.Escape(part)).Count;
    }

    [Fact]
    public void LayersSublayersDialogsAndEscapeNavigate()
    {
        Launch();
        Assert.Contains("Canvas/MainMenu/Sublayers/Home/PlayButton", Host.Show());

        // Play replaces the main menu with the play layer, which opens on mission select.
        Click("PlayButton");
        string shown = Host.Show();
        Assert.DoesNotContain("Canvas/MainMenu/", shown);
        Assert.Contains("Canvas/PlayLayer/Sublayers/MissionSelect/", shown);
        Click("MissionsTab");
        Assert.Contains("Canvas/PlayLayer/Sublayers/MissionSelect/", Host.Show());
        Click("SurvivalTab");
        Assert.DoesNotContain("Sublayers/MissionSelect/", Host.Show());
        // Escape from the survival tab goes back to mission select inside the play layer, not back
        // to the main menu.
        Escape();
        Assert.Contains("Sublayers/MissionSelect/", Host.Show());
        Assert.DoesNotContain("Sublayers/Survival/", Host.Show());

        // Escape on the first screens asks to quit; Escape again closes the dialog and the dimmer.
        Escape();
        Assert.Contains("ExitDialog/Title: QUIT THE GAME?", Host.Show());
        Escape();
        Assert.DoesNotContain("ExitDialog", Host.Show());
        // The dimmer is checked on MenuManager.instance itself, because closing the dialog must
        // also switch it off.
        Assert.False(MenuManager.instance.ScreenDimmer.gameObject.activeSelf);

        // HomeButton leads from the play layer back to the main menu, where the About and Exit
        // buttons are.
        Click("HomeButton");
        Click("AboutButton");
        Assert.Contains("GenericDialog/Title: ABOUT", Host.Show());
        Click("CloseButton");
        Assert.DoesNotContain("GenericDialog", Host.Show());

        Click("ExitButton");
        // The exit click is followed at once by the quit check, with no confirming dialog in
        // between.
        Assert.True(Host.Quit);
    }

    [Fact]
    public void OpenMissionFillsThePreviewLockedOneDoesNothing()
    {
        Launch();
        Click("PlayButton");
        string shown = Host.Show();
        // A fresh save shows a chapter 2 box that is switched off, and ten mission boxes. Nine of
        // them carry LOCKED, so only the first mission is open.
        Assert.Contains("ChapterBox(Clone)/ChapterHeader/ChapterNumber: CHAPTER 2", shown);
        Assert.Contains("[Canvas/PlayLayer/Sublayers/MissionSelect/ChaptersList/ChaptersContents/ChapterBox(Clone)] (off)", shown);
        Assert.Equal(10, Count(shown, "MissionBox(Clone)/MissionNumber: MISSION"));
        Assert.Equal(9, Count(shown, "MissionBox(Clone)/LockedLayer: LOCKED"));

        // The "#2" suffix picks the second matching box. Tapping it, while it is locked, must
        // leave the preview closed.
        Click("MissionBox(Clone)#2");
        Assert.DoesNotContain("MissionPreview/", Host.Show());

        Click("MissionBox(Clone)#1");
        // The expected texts are read from the loaded mission data rather than written as
        // literals. A mission that was never cleared shows no EARNED mark.
        Mission mission = DataManager.instance.ChapterList[0].Missions[0];
        shown = Host.Show();
        Assert.Contains("MissionPreview/MissionNumber: MISSION 1 - 1", shown);
        Assert.Contains("MissionPreview/MissionTitle: " + mission.MissionTitle, shown);
        Assert.Contains("MissionPreview/FirstClearReward: " + mission.FirstClearReward, shown);
        Assert.DoesNotContain("FirstClearRewardEarned", shown);
    }

    [Fact]
    public void MissionBoxShowsLockedFirstRewardOrClearReward()
    {
        string dir = Launch();
        SaveData save = DataManager.instance.ActiveSaveData;
        // Mission 1 is marked cleared and a second saved-mission entry is appended, which the
        // boxes then show as an open mission 2. The relaunch on the same directory rebuilds the
        // boxes from the written save.
        save.SavedChapters[0].SavedMissions[0].IsCleared = true;
        save.SavedChapters[0].SavedMissions.Add(new SaveData.SavedChapter.SavedMission());
        DataManager.instance.SaveData();
        Launch(dir);
        Click("PlayButton");

        Mission cleared = DataManager.instance.ChapterList[0].Missions[0];
        Mission open = DataManager.instance.ChapterList[0].Missions[1];
        // A cleared box shows REWARD with the clear reward. An open, uncleared box shows FIRST
        // REWARD with the first-clear reward. Box 3 keeps its LockedLayer.
        AssertBox(1, false, "REWARD", cleared.ClearReward.ToString());
        AssertBox(2, false, "FIRST REWARD", open.FirstClearReward.ToString());
        Assert.True(Host.Find<Button>("MissionBox(Clone)#3").transform.Find("LockedLayer").gameObject.activeSelf);

        Click("MissionBox(Clone)#1");
        Assert.Contains("MissionPreview/FirstClearRewardEarned: EARNED", Host.Show());

        // With missions 1 to 5 open the list's top is moved up to the fifth (4 * 100 + 3 * 10 - 250), once however
        // often the chapter is selected.
        for (int m = 1; m < 4; m++)
        {
            // With two missions already saved, the three calls for m = 1, 2 and 3 bring the open
            // count to five.
            DataManager.instance.ActiveSaveData.UnlockNextMission(0, m);
        }
        DataManager.instance.SaveData();
        Launch(dir);
        Click("PlayButton");
        // The first chapter's list is found by its container's name, and its top edge
        // (offsetMax.y) is the value the scroll sets.
        RectTransform list = Host.Find<CanvasGroup>("MissionContainer 0").GetComponent<RectTransform>();
        Assert.Equal(180, list.offsetMax.y);
        Click("ChapterBox(Clone)#1");
        Assert.Equal(180, list.offsetMax.y);
    }

    /// <summary>
    /// Checks one mission box, picked by its one-based "#number" suffix. It compares the
    /// LockedLayer state and the label and value texts under SolariteReward.
    /// </summary>
    private static void AssertBox(int number, bool locked, string label, string reward)
    {
        Transform box = Host.Find<Button>("MissionBox(Clone)#" + number).transform;
        Assert.Equal(locked, box.Find("LockedLayer").gameObject.activeSelf);
        Assert.Equal(label, box.Find("SolariteReward/RewardBG/Text").GetComponent<Text>().text);
        Assert.Equal(reward, box.Find("SolariteReward/Value").GetComponent<Text>().text);
    }

    [Fact]
    public void ShipDescriptionAndSelectorPickOnlyOwnedShips()
    {
        Launch();
        Click("PlayButton");
        Click("MissionBox(Clone)#1");
        Click("ShipDescButton");
        // Red Falcon is the fresh save's ship. Escape closes the description dialog without other
        // changes.
        Assert.Contains("ShipDescDialog/Name: RED FALCON", Host.Show());
        Escape();
        Assert.DoesNotContain("ShipDescDialog", Host.Show());

        // Kittan is not owned: its box is locked and cannot be picked.
        Click("ChangeShipButton");
        Assert.Contains("ShipBox(Clone)/LockerLayer: LOCKED", Host.Show());
        Click("ShipBox(Clone)#2");
        Click("ConfirmButton");
        Assert.Equal("RedFalcon", DataManager.instance.ActiveSaveData.ActiveShip);

        // After UpgradeShip the same taps switch the active ship. The preview's ship name updates
        // and the selector dialog closes.
        DataManager.instance.ActiveSaveData.UpgradeShip("Kittan");
        Click("ChangeShipButton");
        Click("ShipBox(Clone)#2");
        Click("ConfirmButton");
        Assert.Equal("Kittan", DataManager.instance.ActiveSaveData.ActiveShip);
        Assert.Contains("MissionPreview/ShipName: KITTAN", Host.Show());
        Assert.DoesNotContain("ShipSelectorDialog", Host.Show());
    }

    [Fact]
    public void PowerUpSelectorNeedsTwoPicksAndChangesTheLoadout()
    {
        Launch();
        // A third devastation power-up is added and ReadSaveData reloads it, so the selector lists
        // three boxes.
        DataManager.instance.ActiveSaveData.AddDevastation("TimeWarp");
        DataManager.instance.ReadSaveData();
        Click("PlayButton");
        Click("SurvivalTab");
        Click("ChangeDevastationButton");
        string shown = Host.Show();
        Assert.Contains("PUSelectorDialog/Header/Text: PICK 2 DEVASTATION POWERUPS", shown);
        Assert.Equal(3, Count(shown, "PUBox(Clone)/Name:"));

        Click("PUBox(Clone)#1");
        // With one pick, Confirm stays disabled and shows a prompt. After a second pick,
        // confirming saves both picks as the active devastation list.
        Assert.Contains("[Canvas/Dialogs/PUSelectorDialog/ConfirmButton] (off)", Host.Show());
        Assert.Contains("ConfirmButton/Label: Please select 2 powerups", Host.Show());
        Click("PUBox(Clone)#3");
        Click("ConfirmButton");
        Assert.Equal(new[] { "TimeWarp", "PulseSpiral" }, DataManager.instance.ActiveSaveData.ActiveDevastation);
        Assert.DoesNotContain("PUSelectorDialog", Host.Show());

        // The mission preview reflects the new devastation loadout, while the restoration slot
        // still starts with HEAL.
        Click("MissionsTab");
        Click("MissionBox(Clone)#1");
        shown = Host.Show();
        Assert.Contains("MissionPreview/Devastations/FirstLabel: TIME WARP", shown);
        Assert.Contains("MissionPreview/Devastations/SecondLabel: PULSE SPIRAL", shown);
        Assert.Contains("MissionPreview/Restorations/FirstLabel: HEAL", shown);
    }

    [Fact]
    public void PUSelectorDeselectsATappedBoxAndAThirdPickReplacesTheOldest()
    {
        Launch();
        DataManager.instance.ActiveSaveData.AddRestoration("Lifesteal");
        DataManager.instance.ReadSaveData();
        Click("PlayButton");
        Click("SurvivalTab");
        Click("ChangeRestorationButton");
        // The selector is driven directly through OnBoxTapped. currentSelectedIndex holds two
        // slots, with -1 for a freed one.
        PUSelector selector = Host.Find<PUSelector>("PUSelectorDialog");
        Assert.Equal(new[] { 0, 1 }, selector.currentSelectedIndex);

        // With both slots full, a third pick drops the older index and shifts the rest: {0, 1}
        // becomes {1, 2}.
        selector.OnBoxTapped(2);
        Assert.Equal(new[] { 1, 2 }, selector.currentSelectedIndex);
        Assert.True(selector.ConfirmButton.interactable);

        // Tapping a selected box frees its slot as -1 without moving the other slot, and Confirm
        // is disabled. The next pick fills the freed slot, so {-1, 2} becomes {0, 2}.
        selector.OnBoxTapped(1);
        Assert.Equal(new[] { -1, 2 }, selector.currentSelectedIndex);
        Assert.False(selector.ConfirmButton.interactable);
        selector.OnBoxTapped(0);
        Assert.Equal(new[] { 0, 2 }, selector.currentSelectedIndex);
        Assert.True(selector.ConfirmButton.interactable);

        // Closed unconfirmed with a slot freed, it opens again on the saved two, ready to confirm.
        selector.OnBoxTapped(0);
        Escape();
        Click("ChangeRestorationButton");
        Assert.Equal(new[] { 0, 1 }, selector.currentSelectedIndex);
        Assert.True(selector.ConfirmButton.interactable);
    }

    [Fact]
    public void SurvivalRowsAreLockedUntilUnlockedThenLaunch()
    {
        string dir = Launch();
        Click("PlayButton");
        Click("SurvivalTab");
        string shown = Host.Show();
        Assert.Contains("SurvivalRow(Clone)/ChapterNumber: CHAPTER 2", shown);
        // A fresh save shows two LOCKED survival rows. Launching from the first row leaves the
        // game on the main menu scene.
        Assert.Equal(2, Count(shown, "SurvivalRow(Clone)/Locker: LOCKED"));
        Click("LaunchButton#1");
        Assert.Equal("mainmenu", Engine.ActiveSceneName);

        // One appended SurvivalStats entry unlocks one row. The row shows that entry's wave and
        // score, with a space as the thousands separator.
        DataManager.instance.ActiveSaveData.SavedSurvivalData.Add(new SaveData.SurvivalStats { LastWave = 12, HighScore = 3400 });
        DataManager.instance.SaveData();
        Launch(dir);
        Click("PlayButton");
        Click("SurvivalTab");
        shown = Host.Show();
        Assert.Equal(1, Count(shown, "SurvivalRow(Clone)/Locker: LOCKED"));
        Assert.Contains("SurvivalRow(Clone)/HighestWave: 12", shown);
        Assert.Contains("SurvivalRow(Clone)/HighestScore: 3 400", shown);

        // A survival launch passes through the loadingscreen scene before the level loads, and
        // leaves currentChapter at -1.
        Host.Click("LaunchButton#1");
        Assert.Equal("loadingscreen", Engine.ActiveSceneName);
        Host.Wait(2);
        Assert.Equal("levelSurvival_1", Engine.ActiveSceneName);
        Assert.Equal(-1, GameManager.instance.currentChapter);
    }

    [Fact]
    public void StartMissionLoadsTheLevelThroughTheLoadingScreen()
    {
        Launch();
        Click("PlayButton");
        Click("MissionBox(Clone)#1");
        // Starting mission 1-1 also passes through loadingscreen. currentMission then holds the
        // zero-based index, 0 for the first mission.
        Host.Click("StartMissionButton");
        Assert.Equal("loadingscreen", Engine.ActiveSceneName);
        Host.Wait(2);
        Assert.Equal("level_1_1", Engine.ActiveSceneName);
        Assert.Equal(0, GameManager.instance.currentMission);
    }
}
