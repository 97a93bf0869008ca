/*
 * Runs a gameplay level as a sequence of enemy waves. Awake spawns the player and fills object
 * pools for abilities, weapons and projectiles. Start then waits for AutoStart and calls
 * WaveAdvance, which picks the wave's data and starts StartWave; that coroutine shows a banner,
 * spawns enemy groups, runs the cache loop and waits until no enemy value remains, then EndWave
 * advances again. Campaign and survival differ by whether GameManager.currentChapter is -1.
 * EndGame works out rewards, writes save data and fills the end window.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class WaveManager : MonoBehaviour {

    private static WaveManager _instance;
    public bool AutoStart = true;

    [Header("Wave Settings")]
    public GameObject WaveInfo;
    public Text WaveText;
    public GameObject EndWindow;
    public Transform EnemyFolder;
    public Transform PlayerFolder;
    public Transform PlayerTarget;
    public GameObject Player;
    public GameObject Weapon;
    public PlayerShip PlayerShipComponent;
    public int CurrentWave;
    public EndGameWindow EndGameWindowComponent;

    [Header("Generated Wave Settings")]
    public WaveData CurrentData;
    public int SpawnReserve;

    //Private
    private WaveDatabase Database;

    /// <summary>
    /// Looks the instance up lazily on first access and caches it.
    /// </summary>
    public static WaveManager instance{
        get{
            if(_instance == null)
                _instance = FindObjectOfType<WaveManager>();
            return _instance;
        }
    }

    //Properties
    public bool IsSurvival
    {
        // A currentChapter of -1 marks survival mode; any other value means a campaign mission.
        get
        {
            if (GameManager.instance.currentChapter == -1)
                return true;
            else
                return false;
        }
    }

    void Awake(){

        // The database and player target are looked up before SpawnPlayer, because the pool setup
        // that follows reads the spawned Player's components.
        Database = FindObjectOfType<WaveDatabase>();
        PlayerTarget = FindObjectOfType<PlayerTarget>().transform;
        SpawnPlayer();
        ShipActiveAbility shipActiveAbility = Player.GetComponent<ShipActiveAbility>();
        for (int i = 0; i < shipActiveAbility.AbilitySpawns.Length; i++)
            ObjectManager.instance.AddPool(shipActiveAbility.AbilitySpawns[i].Prefab, shipActiveAbility.AbilitySpawns[i].SpawnPositions.Length * 2);
        ItemData[] UnlockedWeapons = DataManager.instance.GetUnlockedWeaponItemDataList();
        for (int i = 0; i < UnlockedWeapons.Length; i++)
        {
            ObjectManager.instance.AddPool(UnlockedWeapons[i].GameObject, 2);
            Weapon weapon = UnlockedWeapons[i].GameObject.GetComponent<Weapon>();
            for (int j = 0; j < weapon.Attacks.Length; j++)
            {
                // The pool size scales with firing rate: for example, Burst 3 and FireDelay 0.5
                // give 5 * 3 / 0.5 = 30 projectiles. Muzzle flashes and collision and
                // self-destruct spawns use the same count.
                int totalProjectile = Mathf.RoundToInt(5 * weapon.Attacks[j].Burst / weapon.Attacks[j].FireDelay);
                ObjectManager.instance.AddPool(weapon.Attacks[j].Projectile, totalProjectile);
                var projectile = weapon.Attacks[j].Projectile.GetComponent<Projectile>();
                if (projectile.Muzzleflash != null)
                    ObjectManager.instance.AddPool(projectile.Muzzleflash, totalProjectile);
                for (int k = 0; k < projectile.CollisionSpawns.Length; k++)
                    ObjectManager.instance.AddPool(projectile.CollisionSpawns[k], totalProjectile);
                for (int l = 0; l < projectile.SelfDestructSpawns.Length; l++)
                    ObjectManager.instance.AddPool(projectile.SelfDestructSpawns[l], totalProjectile);
            }
        }

        // Takes a "PulseGun" object from the pool at this manager's position and rotation.
        ObjectManager.instance.RespawnObject(DataManager.instance.GetWeaponData("PulseGun").GameObject, transform.position, transform.rotation);
    }

    /// <summary>
    /// The ship is instantiated only on the first call; later calls reuse the same object, move it
    /// back to the origin and reactivate it.
    /// </summary>
    public void SpawnPlayer(){
        //Spawning Player
        if (Player == null)
        {
            var data = DataManager.instance.GetShipData(DataManager.instance.ActiveSaveData.ActiveShip);
            Player = Instantiate(data.GetGameObject(-1), transform.position, transform.rotation);
            PlayerShipComponent = Player.GetComponent<PlayerShip>();
            GameManager.instance.Player = PlayerShipComponent;
            GameManager.instance.Crosshair = FindObjectOfType<Crosshair>();
        }
        // Each spawn runs a ScreenFader fade with a light blue colour.
        ScreenFader.instance.ScreenFade(1f, 1, true, 0.05f, 0.9f, new Color32(124, 210, 255, 255));
        Player.transform.position = Vector3.zero;
        Player.SetActive(true);
    }

    public void OnPlayerDestroyed()
    {
        // In survival, losing the ship is the normal way a run ends, so EndGame treats it as a
        // win; in a campaign mission it counts as a loss.
        Player.SetActive(false);
        if (IsSurvival){
            EndGame(true);
        }else{
            EndGame(false);
        }
    }

    /// <summary>
    /// Waits 2.5 seconds and then spawns the player again.
    /// </summary>
    IEnumerator DelayedRespawn()
    {
        yield return Yielders.Get(2.5f);
        SpawnPlayer();
    }

    void Start()
    {
        StartCoroutine(WaitForStart());
    }

    IEnumerator WaitForStart()
    {
        // Polls once per frame, so setting AutoStart to true later starts the first wave on the
        // next frame.
        while (!AutoStart)
        {
            yield return null;
        }
        WaveAdvance();
    }

    void WaveAdvance()
    {
        // Score is added for the wave just finished before the counter moves on: the first call
        // adds 0, and finishing wave 3 adds 600.
        ScoreManager.instance.AddScore(CurrentWave * 200);
        CurrentWave++;
        // In a campaign the run ends once every entry has been played: with 5 entries, reaching
        // wave 6 calls EndGame(true).
        if (!IsSurvival && CurrentWave == Database.WaveDataList.Length + 1)
        {
            EndGame(true);
            return;
        }
        if (IsSurvival)
        {
            CurrentData = Database.WaveDataList[0];
            // Survival always reuses the first entry, and its reserve grows by wave: for example,
            // StartReserve 10 and Growth 3 give 10 + 3 * 4 = 22 at wave 4.
            SpawnReserve = CurrentData.RandomSpawns.StartReserve + (CurrentData.RandomSpawns.Growth * CurrentWave);
        }
        else if (!IsSurvival)
        {
            // Campaign waves map one to one onto the list, so wave 1 uses index 0.
            CurrentData = Database.WaveDataList[CurrentWave - 1];
            SpawnReserve = 0;
        }
        // The new wave starts from here, so each EndWave call leads into the next StartWave.
        StartCoroutine(StartWave());
    }

    IEnumerator StartWave()
    {
        System.GC.Collect();
        if (!IsSurvival && CurrentWave == Database.WaveDataList.Length){
            WaveText.text = "LAST WAVE";
        }else{
            WaveText.text = "WAVE " + CurrentWave;
        }
        WaveText.rectTransform.localScale = (Vector3.one * 2);
        WaveText.DOFade(0.75f, 0.5f);
        WaveText.rectTransform.DOScale(0.75f, 1.5f).SetEase(Ease.OutQuart);
        ScreenFader.instance.ScreenFade(2f, 0, false, 0.1f, 0.9f, Color.cyan);
        yield return Yielders.Get(1.5f);
        ScreenFader.instance.ScreenFade(0.5f, 0, false, 0.1f, 0.9f, Color.cyan);
        WaveText.DOFade(0f, 0.1f);
        WaveText.rectTransform.DOScale(10f, 1f).SetEase(Ease.OutQuart);
        // Started by name so that EndWave can stop it with StopCoroutine("SpawnCacheLoop").
        StartCoroutine("SpawnCacheLoop");


        if (!IsSurvival)
        {
            if (CurrentData.QueueSpawns.EnemyQueue.Count > 0)
            {
                var enemyQueues = CurrentData.QueueSpawns.EnemyQueue.ToArray();
                for (int i = 0; i < enemyQueues.Length; i++)
                {
                // Queued groups are started one second apart. Each group's own coroutine spaces
                // its enemies 0.2 seconds apart.
                StartCoroutine(SpawnEnemyGroup(enemyQueues[i]));
                    yield return Yielders.Get(1f);
                }
            }
        }
        else
        {
            // SpawnEnemyGroup subtracts the group value before its first yield, inside
            // StartCoroutine, so the reserve has already shrunk when this loop checks it again.
            while (SpawnReserve > 0)
            {
                int index = GetRandomEnemyGroupIndex();
                Enemy[] enemyGroup = CurrentData.RandomSpawns.RandomEnemyGroups[index].EnemyList;
                int groupValue = CurrentData.RandomSpawns.RandomEnemyGroups[index].GroupValue;
                StartCoroutine(SpawnEnemyGroup(enemyGroup, groupValue));
                yield return Yielders.Get(1f);
            }
        }
        //Waiting all enemy destroyed
        while(true){
            // Checked once per second, so the wave ends up to one second after the last enemy
            // value is gone.
            if (EnemyManager.instance.CurrentTotalEnemyValues == 0)
                break;
            yield return Yielders.Get(1f);
        }
        StartCoroutine(EndWave());
    }

    IEnumerator SpawnEnemyGroup(Enemy[] enemyGroup, int groupValue = 0)
    {
        // One border point is used for the whole group, so its members all spawn at the same spot.
        Vector2 SpawnPos = GetRandomBorderPoint(); //Random Spawn Position of Enemy Group
        if (groupValue > 0)
            SpawnReserve -= groupValue;
        for (int i = 0; i < enemyGroup.Length; i++)
        {
            GameObject enemyPrefab = enemyGroup[i].gameObject;
            GameObject SpawnedEnemy = ObjectManager.instance.RespawnObject(enemyPrefab, SpawnPos, Quaternion.identity);
            // The name is reset to the prefab's name, so it stays the same whether the object came
            // from the pool or not.
            SpawnedEnemy.name = enemyPrefab.name;
            SpawnedEnemy.transform.SetParent(EnemyFolder);
            EnemyManager.instance.AddActiveEnemy(SpawnedEnemy);
            yield return Yielders.Get(0.2f);
        }
    }

    IEnumerator SpawnCacheLoop()
    {
        while(true)
        {
            // The delay is read again on every pass, so each cache can wait a different time. The
            // loop runs until EndWave stops it.
            yield return Yielders.Get(CurrentData.CacheInterval());
            EnemyManager.instance.ActiveCaches.Add(ObjectManager.instance.RespawnObject(PowerUpManager.instance.GetRandomCacheObject(), GetRandomBorderPoint(), Quaternion.identity));
        }
    }

    IEnumerator EndWave()
    {
        WaveAdvance();                                                    //wave end -> wave advanced
        // The next wave's StartWave starts its own cache loop only after its 1.5 second banner
        // wait, so stopping by name here ends only the previous wave's loop.
        StopCoroutine("SpawnCacheLoop");
        yield return new WaitForEndOfFrame();
    }

    int GetRandomEnemyGroupIndex()
    {
        int randomIndex = -1;
        // Random.Range with ints excludes the upper end, so the roll runs from 1 to bound - 1. It
        // picks the first group whose inclusive ChanceBound range holds the roll: with ranges
        // [1,60] and [61,100], a roll of 75 gives index 1. It returns -1 if no range matches.
        int RandomChance = UnityEngine.Random.Range(1, CurrentData.RandomSpawns.GetChanceBound(CurrentWave));
        for (int i = 0; i < CurrentData.RandomSpawns.RandomEnemyGroups.Count; i++)
        {
            if((RandomChance >= CurrentData.RandomSpawns.RandomEnemyGroups[i].ChanceBound[0]) && (RandomChance <= CurrentData.RandomSpawns.RandomEnemyGroups[i].ChanceBound[1]))
            {
                randomIndex = i;
                break;
            }
        }
        return randomIndex;
    }

    Vector2 GetRandomBorderPoint()
    {
        Vector2 SpawnPosition = new Vector2();
        // Picks one of the four edges of a square from -60 to 60 on each axis, then a random point
        // along it; for example, case 2 gives y = -60 and a random x.
        int ChosenBorder = UnityEngine.Random.Range(0, 4);
        switch (ChosenBorder)
        {
            case 0:
                SpawnPosition.x = -60;
                SpawnPosition.y = UnityEngine.Random.Range(-60f, 60f);
                break;
            case 1:
                SpawnPosition.x = 60;
                SpawnPosition.y = UnityEngine.Random.Range(-60f, 60f);
                break;
            case 2:
                SpawnPosition.y = -60;
                SpawnPosition.x = UnityEngine.Random.Range(-60f, 60f);
                break;
            case 3:
                SpawnPosition.y = 60;
                SpawnPosition.x = UnityEngine.Random.Range(-60f, 60f);
                break;
        }
        return SpawnPosition;
    }

    public void EndGame(bool isWin)
    {
        // Time is paused through TimeManager while the end window is shown.
        EndGameWindowComponent.gameObject.SetActive(true);
        TimeManager.instance.IsPaused = true;
        int chapterIndex = GameManager.instance.currentChapter;
        int missionIndex = GameManager.instance.currentMission;

        bool isExpertReached = false;
        bool isNewHighScore = false;
        int ExpertGoal = 0;
        int Score = ScoreManager.instance.Score;
        int HighScore = 0;

        int RewardClear = 0;
        int RewardScore = 0;
        int RewardFirstClear = 0;
        int RewardExpert = 0;
        int RewardTotal = 0;
        // The solarite balance is read before rewards are added, so the window can show it both
        // before and after.
        int BeforeSolarite = DataManager.instance.ActiveSaveData.Solarites;
        if (chapterIndex > -1)
        {
            // Campaign rewards are checked against ChapterList, but updates are written to
            // ActiveSaveData before SaveData and ReadSaveData run.
            ExpertGoal = DataManager.instance.ChapterList[chapterIndex].Missions[missionIndex].ExpertGoal;
            if (isWin)
            {
                if (!DataManager.instance.ChapterList[chapterIndex].Missions[missionIndex].IsCleared){
                    RewardFirstClear = DataManager.instance.ChapterList[chapterIndex].Missions[missionIndex].FirstClearReward;
                    // The first-clear reward and the unlock of the next mission happen only on the
                    // first win of a mission.
                    DataManager.instance.ActiveSaveData.UnlockNextMission(chapterIndex, missionIndex);
                }
                // The expert reward is paid at most once, but isExpertReached is also true when it
                // was reached on an earlier run.
                if (!DataManager.instance.ChapterList[chapterIndex].Missions[missionIndex].IsExpertReached){
                    if(Score >= ExpertGoal){
                        RewardExpert = DataManager.instance.ChapterList[chapterIndex].Missions[missionIndex].ExpertReward;
                        DataManager.instance.ActiveSaveData.SavedChapters[chapterIndex].SavedMissions[missionIndex].IsExpertReached = true;
                        isExpertReached = true;
                    }
                }else{
                    isExpertReached = true;
                }
                HighScore = DataManager.instance.ChapterList[chapterIndex].Missions[missionIndex].HighScore;
                if(Score > HighScore){
                    DataManager.instance.ActiveSaveData.SavedChapters[chapterIndex].SavedMissions[missionIndex].HighScore = Score;
                    isNewHighScore = true;
                }
                RewardClear = DataManager.instance.ChapterList[chapterIndex].Missions[missionIndex].ClearReward;
            }
            // The score reward is paid even when the mission is lost: a score of 10000 gives 15.
            RewardScore = Mathf.RoundToInt(Score * .0015f);
        }else if(chapterIndex == -1){
            HighScore = DataManager.instance.SurvivalStageList[missionIndex].HighScore;
            if (Score > HighScore)
            {
                // The last wave is saved together with a new high score, and only when that high
                // score is beaten.
                DataManager.instance.ActiveSaveData.SavedSurvivalData[missionIndex].HighScore = Score;
                DataManager.instance.ActiveSaveData.SavedSurvivalData[missionIndex].LastWave = CurrentWave;
                isNewHighScore = true;
            }
            RewardScore = Mathf.RoundToInt(Score * .004f);
            // A score of 10000 gives 40, and wave 5 gives a clear reward of round(10 * 5^1.8) =
            // round(181.2) = 181.
            RewardClear = Mathf.RoundToInt(10 * Mathf.Pow(WaveManager.instance.CurrentWave, 1.8f));
        }
        // Rewards that do not apply to the mode or outcome stay 0, so the total only adds what was
        // earned.
        RewardTotal = RewardClear + RewardScore + RewardFirstClear + RewardExpert;
        DataManager.instance.ActiveSaveData.Solarites += RewardTotal;
        DataManager.instance.SaveData();
        DataManager.instance.ReadSaveData();
        // The block below only groups the assignments; it packs every result the end window shows.
        EndGameData data = new EndGameData();
        {
            data.ChapterIndex = chapterIndex;
            data.MissionIndex = missionIndex;
            data.IsWinning = isWin;
            data.IsNewHighScore = isNewHighScore;
            data.IsExpertReached = isExpertReached;
            data.ExpertGoal = ExpertGoal;
            data.LastWave = CurrentWave;
            data.Score = Score;
            data.HighScore = HighScore;
            data.RewardClear = RewardClear;
            data.RewardScore = RewardScore;
            data.RewardFirstClear = RewardFirstClear;
            data.RewardExpert = RewardExpert;
            data.RewardTotal = RewardTotal;
            data.BeforeSolarite = BeforeSolarite;
        }
        EndGameWindowComponent.ShowWindow(data);
    }
}
