/*
 * Starts a ScreenFader fade each time the object is enabled, using the fade settings set on this
 * component.
 */
using UnityEngine;

public class ScreenFaderC : MonoBehaviour
{
    public float Duration;
    public int Channel;
    public bool FullScreen;
    public float InFraction;
    public float OutFraction;
    public Color32 FadeColor;

    void OnEnable()
    {
        ScreenFader.instance.ScreenFade(Duration, Channel, FullScreen, InFraction, OutFraction, FadeColor);
    }
}
