// The wave data of every mission and survival stage (WaveDatabase.WaveDataList): the strings WaveData parses,
// naming the enemies of EnemyManager's list (Drone 2, Gunner 8, Exaworm 15, Boss 30: their values).
using System;
using System.Collections.Generic;

public static class Waves
{
    /// <summary>
    /// A mission's waves, from its place in the campaign (level 0 to 19): 2 waves for missions 1-3, up to 5 for
    /// mission 10, whose last wave is the boss. Each wave queues groups of up to three Drones ("3.Drone"), then
    /// Gunners, and from level 6 an Exaworm in the last wave. Mission 1-1: wave 1 "2.Drone", wave 2 "3.Drone".
    /// </summary>
    public static WaveData[] Campaign(int chapter, int mission)
    {
        int level = chapter * 10 + mission;
        int count = 2 + mission / 3;
        var waves = new WaveData[count];
        for (int w = 0; w < count; w++)
        {
            var groups = new List<string>();
            for (int drones = 2 + w + level / 2; drones > 0; drones -= 3)
            {
                groups.Add(Math.Min(drones, 3) + ".Drone");
            }
            int gunners = (level + w) / 4;
            if (gunners > 0)
            {
                groups.Add(gunners + ".Gunner");
            }
            if (level >= 6 && w == count - 1)
            {
                groups.Add("1.Exaworm");
            }
            waves[w] = Queue("WAVE " + (w + 1), groups.ToArray());
        }
        if (mission == 9)
        {
            waves[count - 1] = Queue("BOSS", chapter == 0 ? new[] { "1.Boss" } : new[] { "1.Boss", "1.Exaworm.2.Gunner" });
        }
        return waves;
    }

    /// <summary>
    /// A survival stage: one entry whose random groups ("minimum wave.chance" then quantity/enemy pairs, ordered
    /// by minimum wave) are drawn until the wave's reserve (StartReserve + Growth * wave) is spent.
    /// </summary>
    public static WaveData[] Survival(int stage)
    {
        var random = new WaveData.RandomData
        {
            StartReserve = 4 + 4 * stage,
            Growth = 6 + 2 * stage,
            EnemyGroupStrings = new[]
            {
                "1.10.3.Drone",
                "1.4.1.Gunner.1.Drone",
                "3.4.2.Gunner",
                "5.2.1.Exaworm.2.Drone",
                "8.1.1.Boss",
            },
        };
        return new[] { new WaveData { WaveName = "SURVIVAL", QueueSpawns = new WaveData.QueueData(), RandomSpawns = random } };
    }

    private static WaveData Queue(string name, string[] groups)
    {
        return new WaveData
        {
            WaveName = name,
            QueueSpawns = new WaveData.QueueData { EnemyGroupStrings = groups },
            RandomSpawns = new WaveData.RandomData(),
        };
    }
}
