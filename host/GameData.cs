// The game's data: DataManager's inspector lists (ships, power-ups, chapters, survival stages) in their plainest form.
using UnityEngine;

public static class GameData
{
    /// <summary>
    /// MaxLevel for both ships, and it matches the three entries in each UpgradeCost array, one
    /// price per level below the top.
    /// </summary>
    public const int ShipLevels = 3;

    /// <summary>
    /// Fills DataManager's lists before its Awake reads them (fresh objects on every call: the game changes them).
    /// </summary>
    public static void Fill(DataManager data)
    {
        // CreateShips builds new arrays on every call, so changes the game makes to these ships
        // never reach a later Fill.
        data.ShipsList = CreateShips();
        data.WeaponsList = new[]
        {
            Item("PulseGun", "PULSE GUN", "Rapid energy bolts.@The Falcon's trusty sidearm."),
            Item("TriwayGun", "TRIWAY GUN", "Three bolts in a spread."),
            Item("EnergyMortar", "ENERGY MORTAR", "Slow shells that burst on impact."),
            Item("ChainLightning", "CHAIN LIGHTNING", "Arcs from enemy to enemy.", 2000, "EnergyMortar"),
        };
        // The third argument of Item is the unlock cost and the fourth the prerequisite ItemName,
        // so DECOY DRONE costs 4000 and names TimeWarp, whose own price is 2500.
        data.DevastationsList = new[]
        {
            Item("PlasmaBurst", "PLASMA BURST", "A blast that clears the area around the ship."),
            Item("PulseSpiral", "PULSE SPIRAL", "A spiral of pulses in every direction."),
            Item("TimeWarp", "TIME WARP", "Slows every enemy for a while.", 2500),
            Item("DecoyDrone", "DECOY DRONE", "A drone that draws the enemies' fire.", 4000, "TimeWarp"),
        };
        data.RestorationsList = new[]
        {
            Item("Heal", "HEAL", "Restores part of the hull at once."),
            Item("Regenerate", "REGENERATE", "Restores the hull over time."),
            Item("Lifesteal", "LIFESTEAL", "Hits on enemies restore the hull.", 1500, "Regenerate"),
        };
        // The prefabs each item spawns (a weapon, a devastation or restoration power-up).
        foreach (ItemData item in data.WeaponsList)
        {
            // The prefab is looked up by ItemName when Fill runs, so each ItemName here must be a
            // name that Weapons.Get knows.
            item.GameObject = Weapons.Get(item.ItemName);
        }
        foreach (ItemData item in data.DevastationsList)
        {
            // Devastations and restorations both take their prefabs from PowerUps, keyed by the
            // same ItemName strings.
            item.GameObject = PowerUps.Get(item.ItemName);
        }
        foreach (ItemData item in data.RestorationsList)
        {
            item.GameObject = PowerUps.Get(item.ItemName);
        }
        data.ChapterList = CreateChapters();
        // These names repeat the chapter names in CreateChapters.
        data.SurvivalStageList = new[]
        {
            new SurvivalStage { Name = "OUTER RIM" },
            new SurvivalStage { Name = "CRIMSON NEBULA" },
        };
    }

    /// <summary>
    /// Two ships of three levels; UpgradeCost[level] is the price of the next level (index 0 unlocks).
    /// Level 0 means not owned: the save sets the owned ships' levels.
    /// </summary>
    public static ItemUpgradeableData[] CreateShips()
    {
        return new[]
        {
            new ItemUpgradeableData
            {
                // For Kittan, level 0 to 1 (the unlock) costs 3000, 1 to 2 costs 2500 and 2 to 3
                // costs 6000; RED FALCON's first price is 0.
                ShipName = "RedFalcon", ShopName = "RED FALCON", MaxLevel = ShipLevels,
                ShopDescription = "A swift fighter.@Rises once from its own wreck.",
                UpgradeCost = new[] { 0, 1500, 4000 },
            },
            new ItemUpgradeableData
            {
                ShipName = "Kittan", ShopName = "KITTAN", MaxLevel = ShipLevels,
                ShopDescription = "A heavy ship.@Fires a piercing drill.",
                UpgradeCost = new[] { 3000, 2500, 6000 },
            },
        };
    }

    /// <summary>
    /// Two chapters of ten missions; the save unlocks them.
    /// </summary>
    public static Chapter[] CreateChapters()
    {
        // One row per chapter: the row count sets the number of chapters and each row's length
        // sets its mission count, and names needs at least as many entries as there are rows.
        string[][] titles =
        {
            new[] { "First Contact", "Scouts", "Asteroid Run", "Ambush", "Convoy", "Outpost", "Swarm", "Blockade", "Last Stand", "The Warden" },
            new[] { "Red Dust", "Drifters", "Ion Storm", "Hunters", "Deep Field", "Relay", "Siege", "Eclipse", "Core Breach", "The Tyrant" },
        };
        string[] names = { "OUTER RIM", "CRIMSON NEBULA" };
        var chapters = new Chapter[titles.Length];
        for (int c = 0; c < chapters.Length; c++)
        {
            chapters[c] = new Chapter
            {
                ChapterName = names[c],
                ChapterImage = Build.Sprite("Chapter" + (c + 1)),
                Missions = new Mission[titles[c].Length],
            };
            for (int m = 0; m < titles[c].Length; m++)
            {
                // Both values grow with chapter c and mission m: the first mission gives a reward
                // of 50 and a goal of 5000, while chapter 2's tenth (c=1, m=9) gives 100 + 90 =
                // 190 and 10000 + 9000 = 19000.
                chapters[c].Missions[m] = new Mission
                {
                    MissionTitle = titles[c][m],
                    ClearReward = 50 * (c + 1) + 10 * m,
                    ExpertGoal = 5000 * (c + 1) + 1000 * m,
                };
            }
        }
        return chapters;
    }

    /// <summary>
    /// With the defaults, an item is free and has no prerequisite; its icon is a blank sprite named
    /// after ItemName.
    /// </summary>
    private static ItemData Item(string name, string shopName, string description, int cost = 0, string prerequisite = null)
    {
        return new ItemData
        {
            ItemName = name,
            ShopName = shopName,
            ShopDescription = description,
            UnlockCost = cost,
            ItemPrerequisite = prerequisite,
            Icon = Build.Sprite(name),
        };
    }
}
