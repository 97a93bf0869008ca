using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SaveData {

	public int Solarites;
	public bool PurchasedAds;
	public string ActiveShip;

	/// <summary>
	/// Maps ship name to level, starting at 1.
	/// </summary>
	public Dictionary<string, int> Ships = new Dictionary<string, int>();
	public List<string> Weapons = new List<string> ();
	public List<string> Restorations = new List<string> ();
	public List<string> Devastations = new List<string> ();
	public List<SavedChapter> SavedChapters = new List<SavedChapter> ();
	public List<SurvivalStats> SavedSurvivalData = new List<SurvivalStats> ();

	/// <summary>
	/// Two equipped slots each; SelectDevastation and SelectRestoration replace the array
	/// reference, not its contents.
	/// </summary>
	public string[] ActiveDevastation = new string[2];
	public string[] ActiveRestoration = new string[2];

	/// <summary>
	/// Must run only once on a new save, as repeated calls add duplicate list entries and raise the
	/// ship level.
	/// </summary>
	public void InitData(){	//first time game launch on device

		// UpgradeShip calls DataManager.ReadSaveData, so DataManager.instance must exist before
		// this runs.
		UpgradeShip ("RedFalcon");	//add the starting ship at level 1
		ActiveShip = "RedFalcon";	//and start it off

		AddWeapon ("PulseGun");	//default weapon
		AddWeapon ("TriwayGun");	//give it 2 other weapon
		AddWeapon ("EnergyMortar");

		string[] devastations = {
			"PlasmaBurst",
			"PulseSpiral"
		};
		AddDevastation (devastations[0]);
		AddDevastation (devastations[1]);
		SelectDevastation (devastations);	//and equip it off

		string[] restorations = {
			"Heal",
			"Regenerate"
		};
		AddRestoration (restorations[0]);
		AddRestoration (restorations[1]);
		SelectRestoration (restorations);	//four 'slots' on first time player xD

		// Progress starts as one chapter holding one mission entry; later entries are appended
		// only as missions are first cleared.
		SavedChapters.Add (new SavedChapter ());	//adds a new chapter
		SavedChapters [0].SavedMissions.Add (new SavedChapter.SavedMission ());	//first index, first stage
	}

	public void SelectDevastation(string[] ItemName){
		ActiveDevastation = ItemName;
	}
	public void SelectRestoration(string[] ItemName){
		ActiveRestoration = ItemName;
	}

	/// <summary>
	/// Each call raises an owned ship by one level with no cap here; the upgrade cost is handled
	/// elsewhere.
	/// </summary>
	public void UpgradeShip(string ShipName){
		if (!Ships.ContainsKey (ShipName)) {
			Ships.Add (ShipName, 1);	//add new ship, start at 1
		} else {
			Ships [ShipName] = Ships [ShipName] + 1;	//else, add +1 to ship
		}
		DataManager.instance.ReadSaveData ();
	}
	public void AddWeapon(string ItemName){
		Weapons.Add (ItemName);
	}
	public void AddRestoration(string ItemName){
		Restorations.Add (ItemName);
	}
	public void AddDevastation(string ItemName){
		Devastations.Add (ItemName);
	}

	/// <summary>
	/// Must only run on a first clear: each call appends saved entries, so repeats would duplicate
	/// them.
	/// </summary>
	public void UnlockNextMission(int chapter, int mission){	//called when this mission is FIRST CLEARED. Index refers to the 0-9 mission index of a 0-5 chapter Index
		Debug.Log(string.Format("Unlocked stage : {0} - {1}", chapter+1, mission+1));

		// Appends the next mission's slot in this chapter while one remains.
		if (mission + 1 < DataManager.instance.ChapterList [chapter].Missions.Length) {/*is this not the last mission of chapter*/
			SavedChapters [chapter].SavedMissions.Add(new SavedChapter.SavedMission ());
		}

		// Mission index 9 opens the chapter's survival stage and the next chapter.
		if (mission == 9) {	//is this the last mission
			SavedSurvivalData.Add (new SurvivalStats ());	
		}
		if(mission == 9 && chapter+1 < DataManager.instance.ChapterList.Length){	//not last chapter
			SavedChapter thisChapter = new SavedChapter ();
			thisChapter.SavedMissions.Add (new SavedChapter.SavedMission());

			SavedChapters.Add (thisChapter);
		}

		//set this mission to clear
		SavedChapters[chapter].SavedMissions[mission].IsCleared = true;
	}

	[Serializable]
	public class SavedChapter{
		public List<SavedMission> SavedMissions = new List<SavedMission> ();

		[Serializable]
		public class SavedMission{
			public int HighScore;
			public bool IsCleared;
			public bool IsExpertReached;
		}
	}
	[Serializable]
	public class SurvivalStats{
		public int HighScore;
		public int LastWave;
	}
}
