// The first scene: AudioManager, DataManager with the game's data, the splash screen and the GameManager.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class StartScene
{
    /// <summary>
    /// The clips AudioManager limits (shots and explosions); prefabs that play them take them from Sound.
    /// </summary>
    public static readonly string[] LimitedSounds = { "PlayerShot", "EnemyShot", "Explosion" };

    private static readonly Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();

    /// <summary>
    /// A shared placeholder clip by name (the same object everywhere, as AudioManager compares by reference).
    /// </summary>
    public static AudioClip Sound(string name)
    {
        AudioClip clip;
        if (!sounds.TryGetValue(name, out clip))
        {
            clip = Build.Clip(name);
            sounds.Add(name, clip);
        }
        return clip;
    }

    public static void Create()
    {
        // Kept across scenes by Persistent.
        GameObject audio = Build.Object("AudioManager");
        audio.With<AudioManager>(a => a.AudioLibrary = LimitedSounds
            .Select(n => new AudioManager.AudioMember { Clip = Sound(n) }).ToArray());
        audio.With<Persistent>();

        // Its Awake loads the ship prefabs and creates (first launch) or loads the save and prefs.
        Build.Object("DataManager").With<DataManager>(GameData.Fill);

        // The splash: played by the GameManager's starting sequence; Splash loads the menu after 2 s
        // (the screen goes with the start scene).
        GameObject splash = Build.UI("SplashScreen");
        Image background = splash.With<Image>(i => i.sprite = Build.Sprite("SplashBackground"));
        Animation animation = splash.With<Animation>(a => a.AddClip(new AnimationClip("Splash", 2f), "Splash"));
        SplashScreen screen = splash.With<SplashScreen>(s =>
        {
            s.AnimComp = animation;
            s.BackgroundImage = background;
        });
        splash.With<Splash>();

        // Kept across scenes; it opens the menu's MainMenu layer once the splash is over.
        Build.Object("GameManager").With<GameManager>(g => g.SplashComp = screen);
    }
}
