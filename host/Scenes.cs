// Registers every scene the scripts load, by name, and the Resources prefabs.
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        Ships.Register();
        Engine.RegisterScene(Host.FirstScene, StartScene.Create);
        Engine.RegisterScene("mainmenu", MainMenuScene.Build);
        Engine.RegisterScene("loadingscreen", LoadingScene.Create);
        Chapter[] chapters = GameData.CreateChapters();
        for (int c = 0; c < chapters.Length; c++)
        {
            for (int m = 0; m < chapters[c].Missions.Length; m++)
            {
                int chapter = c, mission = m;
                Engine.RegisterScene(string.Format("level_{0}_{1}", c + 1, m + 1), () => Level(chapter, mission));
            }
            int stage = c;
            Engine.RegisterScene(string.Format("levelSurvival_{0}", c + 1), () => Survival(stage));
        }
    }

    /// <summary>
    /// Placeholder: the level issue builds the campaign levels.
    /// </summary>
    private static void Level(int chapter, int mission)
    {
    }

    /// <summary>
    /// Placeholder: the level issue builds the survival stages.
    /// </summary>
    private static void Survival(int stage)
    {
    }
}
