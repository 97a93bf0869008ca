// Registers every scene the scripts load, by name, and the prefabs (Resources and the ones scenes and data hold).
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        // Prefabs first: the start scene's DataManager holds item prefabs, the levels pool the rest.
        using (Engine.Prefabs())
        {
            Ships.Register();
            Weapons.Register();
            Enemies.Register();
            PowerUps.Register();
            LevelScene.RegisterPrefabs();
        }
        Engine.RegisterScene(Host.FirstScene, StartScene.Create);
        Engine.RegisterScene("mainmenu", MainMenuScene.Create);
        Engine.RegisterScene("loadingscreen", LoadingScene.Create);
        Chapter[] chapters = GameData.CreateChapters();
        for (int c = 0; c < chapters.Length; c++)
        {
            for (int m = 0; m < chapters[c].Missions.Length; m++)
            {
                int chapter = c, mission = m;
                Engine.RegisterScene(string.Format("level_{0}_{1}", c + 1, m + 1), () => LevelScene.Campaign(chapter, mission));
            }
            int stage = c;
            Engine.RegisterScene(string.Format("levelSurvival_{0}", c + 1), () => LevelScene.Survival(stage));
        }
    }
}
