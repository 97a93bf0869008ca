/*
 * Holds the game's ship, item, chapter and survival catalogs and the player's save and settings,
 * and stores save and settings as BinaryFormatter files under Application.persistentDataPath.
 * Awake loads the ship level prefabs, makes sure a save file exists, loads settings and then the
 * save, and finally unlocks survival stages. Both LoadData and SaveData end in ReadSaveData, which
 * copies saved progress onto the catalog arrays. The lookup and score methods therefore read flags
 * from those arrays, not from ActiveSaveData. One instance survives scene loads and is reached
 * through the static instance property.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Linq;
using System.Collections.Generic;

public class DataManager : MonoBehaviour {
    /// <summary>
    /// Backing field for instance, filled lazily on first access.
    /// </summary>
    private static DataManager _instance;

    public SaveData ActiveSaveData;
    public PrefData ActiveSettings;
    public ItemUpgradeableData[] ShipsList;
    public ItemData[] WeaponsList;
    public ItemData[] RestorationsList;
    public ItemData[] DevastationsList;
    public Chapter[] ChapterList;
    public SurvivalStage[] SurvivalStageList;

    private string DataFilepath;
    private string prefPath;

    /// <summary>
    /// Searches the scene for a DataManager on the first call and caches it, returning null while
    /// none exists.
    /// </summary>
    public static DataManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<DataManager>();
            }

            return _instance;
        }
    }

    Queue<int> queue = new Queue<int>();

    void Awake()
    {
        // Keeps the manager alive across scene loads so the catalogs and the loaded save persist.
        DontDestroyOnLoad(this.transform.gameObject);
        DataFilepath = Application.persistentDataPath + "/hikuwwwwwwwww.ls";
        prefPath = Application.persistentDataPath + "/preffe";

        // Each ship gets one prefab per level, loaded from Resources by ship name plus a 1-based
        // level: ship "X" with MaxLevel 3 loads Player/X1, Player/X2 and Player/X3, and a missing
        // resource leaves a null slot.
        for (int i = 0; i < ShipsList.Length; i++)
        {
            GameObject[] tempPrefabArray = new GameObject[ShipsList[i].MaxLevel];
            for (int j = 0; j < tempPrefabArray.Length; j++)
            {
                string filePath = string.Format("Player/{0}{1}", ShipsList[i].ShipName, j + 1);
                tempPrefabArray[j] = Resources.Load(filePath) as GameObject;
            }
            ShipsList[i].GameObjects = tempPrefabArray;
        }

        ActiveSaveData = new SaveData();
        ActiveSettings = new PrefData();

        // LoadData opens the file with FileMode.Open, so a default save has to be written first
        // when none exists yet.
        if (!File.Exists(DataFilepath))
        {
            CreateData();
        }
        
        LoadPrefs();
        LoadData();

        // Requires at least as many chapters as survival stages, each with at least ten missions.
        // A locked stage i gets a survival record when the tenth mission of chapter i is cleared.
        // SaveData then calls ReadSaveData, which unlocks stages by position, so the IsUnlocked
        // flags change while this loop is still running.
        for (int i = 0; i < SurvivalStageList.Length; i++)
        {
            if (!SurvivalStageList[i].IsUnlocked && ChapterList[i].Missions[9].IsCleared)
            {
                ActiveSaveData.SavedSurvivalData.Add(new SaveData.SurvivalStats());
                SaveData();
            }
        }
    }

    /// <summary>
    /// Sums a weighted average per chapter and adds the raw survival high scores, rounding the
    /// total only at the end.
    /// </summary>
    public int GetGlobalScore()
    {
        float tempGlobal = 0;
        for (int i = 0; i < ChapterList.Length; i++)
        {
            float tempChapter = 0;

            for (int j = 0; j < ChapterList[i].Missions.Length; j++)
            {
                // Scoring stops at the first locked mission, so later missions add nothing even if
                // they have scores.
                if (!ChapterList[i].Missions[j].IsUnlocked)
                    break;

                tempChapter += (ChapterList[i].Missions[j].IsExpertReached ? 1.5f : 1.0f) * ChapterList[i].Missions[j].HighScore;
            }
            // Divides by the full mission count, not the unlocked count: a ten-mission chapter
            // with two unlocked missions scoring 100 (expert) and 200 gives (150 + 200) / 10 = 35.
            tempChapter /= ChapterList[i].Missions.Length;

            tempGlobal += tempChapter;
        }

        // Survival scores are added unweighted, stopping at the first locked stage.
        for (int i = 0; i < SurvivalStageList.Length; i++)
        {
            if (!SurvivalStageList[i].IsUnlocked)
                break;

            tempGlobal += SurvivalStageList[i].HighScore;
        }

        return Mathf.RoundToInt(tempGlobal);
    }

    /// <summary>
    /// Returns a new array of the unlocked entries in catalog order, or an empty array when none is
    /// unlocked.
    /// </summary>
    public ItemData[] GetUnlockedWeaponItemDataList()
    {
        List<ItemData> tempList = new List<ItemData>();
        for (int i = 0; i < WeaponsList.Length; i++)
        {
            if (WeaponsList[i].IsUnlocked)
                tempList.Add(WeaponsList[i]);
        }
        return tempList.ToArray();
    }

    public ItemData[] GetUnlockedRestorationsItemDataList()
    {
        List<ItemData> tempList = new List<ItemData>();
        for (int i = 0; i < RestorationsList.Length; i++)
        {
            if (RestorationsList[i].IsUnlocked)
                tempList.Add(RestorationsList[i]);
        }
        return tempList.ToArray();
    }

    public ItemData[] GetUnlockedDevastationsItemDataList()
    {
        List<ItemData> tempList = new List<ItemData>();
        for (int i = 0; i < DevastationsList.Length; i++)
        {
            if (DevastationsList[i].IsUnlocked)
                tempList.Add(DevastationsList[i]);
        }
        return tempList.ToArray();
    }

    /// <summary>
    /// Returns the first ship whose ShipName matches exactly, or null.
    /// </summary>
    public ItemUpgradeableData GetShipData(string Name)
    {
        ItemUpgradeableData retVal = null;
        for (int i = 0; i < ShipsList.Length; i++)
        {
            if (ShipsList[i].ShipName == Name)
            {
                retVal = ShipsList[i];
                break;
            }
        }
        return retVal;
    }

    /// <summary>
    /// Returns the first weapon in catalog order that is locked, passes its prerequisite and costs
    /// no more than the current Solarites. This is not necessarily the cheapest one, and the result
    /// is null when none qualifies.
    /// </summary>
    public ItemData GetAffordableWeaponData()
    {
        ItemData retVal = null;
        for (int i = 0; i < WeaponsList.Length; i++)
        {
            if (!WeaponsList[i].IsUnlocked && WeaponsList[i].CheckPrerequisite()
                && ActiveSaveData.Solarites >= WeaponsList[i].UnlockCost)
            {
                retVal = WeaponsList[i];
                break;
            }
        }
        return retVal;
    }

    public ItemData GetAffordableDevastatorData()
    {
        ItemData retVal = null;
        for (int i = 0; i < DevastationsList.Length; i++)
        {
            if (!DevastationsList[i].IsUnlocked && DevastationsList[i].CheckPrerequisite()
                && ActiveSaveData.Solarites >= DevastationsList[i].UnlockCost)
            {
                retVal = DevastationsList[i];
                break;
            }
        }
        return retVal;
    }

    public ItemData GetAffordableRestoratorData()
    {
        ItemData retVal = null;
        for (int i = 0; i < RestorationsList.Length; i++)
        {
            if (!RestorationsList[i].IsUnlocked && RestorationsList[i].CheckPrerequisite()
                && ActiveSaveData.Solarites >= RestorationsList[i].UnlockCost)
            {
                retVal = RestorationsList[i];
                break;
            }
        }
        return retVal;
    }

    /// <summary>
    /// Reads each ship's next-level cost at index CurrentLevel, skipping ships already at MaxLevel.
    /// With 250 Solarites and next costs 300 and 200, the second ship is returned. On equal costs
    /// the earlier ship is kept because the comparison is strict.
    /// </summary>
    public ItemUpgradeableData GetCheapestShipUpgradeData()
    {
        // Starts high so that any real cost wins the first comparison.
        int lowestCost = 1000000000;
        ItemUpgradeableData retVal = null;

        for (int i = 0; i < ShipsList.Length; i++)
        {
            if (ShipsList[i].CurrentLevel < ShipsList[i].MaxLevel
                && ActiveSaveData.Solarites >= ShipsList[i].UpgradeCost[ShipsList[i].CurrentLevel]
                && ShipsList[i].UpgradeCost[ShipsList[i].CurrentLevel] < lowestCost)
            {
                lowestCost = ShipsList[i].UpgradeCost[ShipsList[i].CurrentLevel];
                retVal = ShipsList[i];
            }
        }
        return retVal;
    }

    /// <summary>
    /// Matches by ItemName and returns the first hit, or null.
    /// </summary>
    public ItemData GetWeaponData(string Name)
    {
        ItemData retVal = null;
        for (int i = 0; i < WeaponsList.Length; i++)
        {
            if (WeaponsList[i].ItemName == Name)
            {
                retVal = WeaponsList[i];
                break;
            }
        }
        return retVal;
    }

    public ItemData GetRestorationData(string Name)
    {
        ItemData retVal = null;
        for (int i = 0; i < RestorationsList.Length; i++)
        {
            if (RestorationsList[i].ItemName == Name)
            {
                retVal = RestorationsList[i];
                break;
            }
        }
        return retVal;
    }

    public ItemData GetDevastationData(string Name)
    {
        ItemData retVal = null;
        for (int i = 0; i < DevastationsList.Length; i++)
        {
            if (DevastationsList[i].ItemName == Name)
            {
                retVal = DevastationsList[i];
                break;
            }
        }
        return retVal;
    }

    /// <summary>
    /// typeIndex 0 selects devastations and 1 selects restorations; only these two values are
    /// handled. The result has two slots that follow the selection order, so the selection must
    /// hold at most two names. A name that is not in the catalog leaves its slot null.
    /// </summary>
    public ItemData[] GetSelectedPowerUp(int typeIndex)
    {
        string[] selectedPowerUp = null;
        ItemData[] allPowerUp = null;
        switch (typeIndex)
        {
            case 0:
                selectedPowerUp = ActiveSaveData.ActiveDevastation;
                allPowerUp = DevastationsList;
                break;
            case 1:
                selectedPowerUp = ActiveSaveData.ActiveRestoration;
                allPowerUp = RestorationsList;
                break;
        }

        ItemData[] retVal = new ItemData[2];
        for (int i = 0; i < selectedPowerUp.Length; i++)
        {
            for (int j = 0; j < allPowerUp.Length; j++)
            {
                if (selectedPowerUp[i] == allPowerUp[j].ItemName)
                {
                    retVal[i] = allPowerUp[j];
                    break;
                }
            }
        }

        return retVal;
    }

    public ItemUpgradeableData GetCurrentSelectedShipData()
    {
        ItemUpgradeableData retVal = null;
        for (int i = 0; i < ShipsList.Length; i++)
        {
            if (ActiveSaveData.ActiveShip == ShipsList[i].ShipName)
            {
                retVal = ShipsList[i];
                break;
            }
        }
        return retVal;
    }

    /// <summary>
    /// Writes ActiveSaveData into the existing file opened with FileMode.Open, so that file must
    /// already exist. It then reapplies the data to the catalogs before the stream is closed.
    /// </summary>
    public void SaveData()
    {
        BinaryFormatter formatter = new BinaryFormatter();
        string fPath = DataFilepath;
        FileStream stream = File.Open(fPath, FileMode.Open);

        formatter.Serialize(stream, ActiveSaveData);
        ReadSaveData();

        stream.Close();
    }

    /// <summary>
    /// Replaces ActiveSaveData with a newly deserialized instance; the finally block closes the
    /// stream even when deserialization throws.
    /// </summary>
    public void LoadData()
    {
        BinaryFormatter formatter = new BinaryFormatter();
        string fPath = DataFilepath;
        FileStream stream = File.Open(fPath, FileMode.Open);

        try
        {
            ActiveSaveData = (SaveData)formatter.Deserialize(stream);
            ReadSaveData();
        }
        finally
        {
            stream.Close();
        }
    }

    /// <summary>
    /// Writes a default SaveData built by InitData and overwrites any existing file. ActiveSaveData
    /// is left untouched, so LoadData must follow before the new data is used.
    /// </summary>
    public void CreateData()
    {
        BinaryFormatter formatter = new BinaryFormatter();
        string fPath = DataFilepath;
        FileStream stream = File.Open(fPath, FileMode.Create);

        SaveData save_data = new SaveData();
        save_data.InitData();
        formatter.Serialize(stream, save_data);

        stream.Close();
    }

    /// <summary>
    /// When the file is missing, writes a default PrefData and uses it; otherwise deserializes the
    /// stored settings.
    /// </summary>
    public void LoadPrefs()
    {
        BinaryFormatter formatter = new BinaryFormatter();
        string fPath = prefPath;
        if (!File.Exists(fPath))
        {
            FileStream f_stream = File.Open(fPath, FileMode.Create);

            PrefData savePref = new PrefData();
            formatter.Serialize(f_stream, savePref);
            ActiveSettings = savePref;

            f_stream.Close();
        }
        else
        {
            FileStream f_stream = File.Open(fPath, FileMode.Open);

            ActiveSettings = (PrefData)formatter.Deserialize(f_stream);

            f_stream.Close();
        }
    }

    /// <summary>
    /// Opens with FileMode.Open and so relies on LoadPrefs having created the file.
    /// </summary>
    public void SavePrefs()
    {
        BinaryFormatter formatter = new BinaryFormatter();
        string fPath = prefPath;
        FileStream f_stream = File.Open(fPath, FileMode.Open);

        formatter.Serialize(f_stream, ActiveSettings);

        f_stream.Close();
    }

    /// <summary>
    /// Ships and items are matched by name, while chapters, missions and survival stages are
    /// matched by position. Every assignment here only sets a flag to true or copies a value, and
    /// no flag is ever reset to false.
    /// </summary>
    public void ReadSaveData()
    {
        foreach (KeyValuePair<string, int> SavedShip in ActiveSaveData.Ships)
        {
            for (int i = 0; i < ShipsList.Length; i++)
            {
                if (SavedShip.Key == ShipsList[i].ShipName)
                {
                    ShipsList[i].CurrentLevel = SavedShip.Value;
                    break;
                }
            }
        }

        foreach (string SavedWeapon in ActiveSaveData.Weapons)
        {
            for (int i = 0; i < WeaponsList.Length; i++)
            {
                if (SavedWeapon == WeaponsList[i].ItemName)
                {
                    WeaponsList[i].IsUnlocked = true;
                    break;
                }
            }
        }

        foreach (string SavedRestorer in ActiveSaveData.Restorations)
        {
            for (int i = 0; i < RestorationsList.Length; i++)
            {
                if (SavedRestorer == RestorationsList[i].ItemName)
                {
                    RestorationsList[i].IsUnlocked = true;
                    break;
                }
            }
        }

        foreach (string SavedDevastator in ActiveSaveData.Devastations)
        {
            for (int i = 0; i < DevastationsList.Length; i++)
            {
                if (SavedDevastator == DevastationsList[i].ItemName)
                {
                    DevastationsList[i].IsUnlocked = true;
                    break;
                }
            }
        }

        // A saved chapter or mission entry counts as unlocked. The high score and expert flag are
        // copied only for missions saved as cleared.
        for (int i = 0; i < ActiveSaveData.SavedChapters.Count; i++)
        {
            ChapterList[i].IsUnlocked = true;
            for (int j = 0; j < ActiveSaveData.SavedChapters[i].SavedMissions.Count; j++)
            {
                ChapterList[i].Missions[j].IsUnlocked = true;
                if (ActiveSaveData.SavedChapters[i].SavedMissions[j].IsCleared)
                {
                    ChapterList[i].Missions[j].IsCleared = true;
                    ChapterList[i].Missions[j].HighScore = ActiveSaveData.SavedChapters[i].SavedMissions[j].HighScore;

                    if (ActiveSaveData.SavedChapters[i].SavedMissions[j].IsExpertReached)
                    {
                        ChapterList[i].Missions[j].IsExpertReached = true;
                    }
                }
            }
        }

        // Survival record i unlocks stage i and copies its high score and last wave.
        for (int i = 0; i < ActiveSaveData.SavedSurvivalData.Count; i++)
        {
            SurvivalStageList[i].IsUnlocked = true;
            SurvivalStageList[i].HighScore = ActiveSaveData.SavedSurvivalData[i].HighScore;
            SurvivalStageList[i].LastWave = ActiveSaveData.SavedSurvivalData[i].LastWave;
        }
    }

    public void PurchaseItem(ContentType Type, string ContentName)
    {

    }

    /// <summary>
    /// Overwrites the save file with defaults, then loads it as ActiveSaveData.
    /// </summary>
    public void Clean()
    {
        CreateData();
        LoadData();
    }
}
