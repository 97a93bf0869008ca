// The "loadingscreen" scene: the LoadingScreen with its progress bar and a random tip.
using UnityEngine;
using UnityEngine.UI;

public static class LoadingScene
{
    public static void Create()
    {
        GameObject screen = Build.UI("LoadingScreen");
        Slider bar = Build.UI("LoadingBar", screen.transform).With<Slider>();
        Image tip = Build.Image("RandomTipsImage", screen.transform);
        screen.With<LoadingScreen>(l =>
        {
            l.LoadingBar = bar;
            l.RandomTipsImage = tip;
            l.TipsList = new[] { Build.Sprite("Tip1"), Build.Sprite("Tip2"), Build.Sprite("Tip3") };
        });
    }
}
