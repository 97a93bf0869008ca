using UnityEngine;
using System.Collections;

public class ScreenFader : MonoBehaviour
{
    /// <summary>
    /// Fader Prefab that have a fullscreen UI 
    /// </summary>
    public GameObject FaderPrefab;

    /// <summary>
    /// A channel for multiple prefabs to play at the same time
    /// </summary>
    public GameObject[] FadeChannel;
    
    /// <summary>
    /// Describe behavior of the fade in given channel
    /// </summary>
    private IEnumerator[] Routines; 

    /// <summary>
    /// Named channels
    /// </summary>
    public static class Direction
    {
        public const int SingleFade = 2;
    }
    
    #region Instance
    private static ScreenFader _instance;
    public static ScreenFader instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ScreenFader>();
            }
            return _instance;
        }
    }
    #endregion

    void Awake()
    {
        // One pooled fader per channel.
        ObjectManager.instance.AddPool(FaderPrefab, FadeChannel.Length);
        Routines = new IEnumerator[FadeChannel.Length];
    }

    /// <summary>
    /// This creates a UI for Screen Fader - use this if you can't use the Screen Fader Component
    /// </summary>
    /// <param name="Duration">Fade duration</param>
    /// <param name="Channel">Screen Fader Channel</param>
    /// <param name="FullScreen">Use Full Canvas</param>
    /// <param name="FadeColor">The color including the alpha, this is direct to the actual alpha rather than normalized</param>
    public void ScreenFade(float Duration, int Channel, bool FullScreen, float InFraction, float OutFraction, Color FadeColor)
    {
        // A new fader replaces any fade already running on the channel, which is stopped and
        // recycled.
        GameObject Fader = ObjectManager.instance.RespawnObject(FaderPrefab, transform.position, transform.rotation);

        if (FadeChannel[Channel] != null)
            RemoveFade(Channel);

        FadeChannel[Channel] = Fader;
        RectTransform FaderTransform = FadeChannel[Channel].GetComponent<RectTransform>();
        FaderTransform.SetParent(transform);
        // Zero offsets stretch the fader across its parent.
        FaderTransform.offsetMax = Vector2.zero;
        FaderTransform.offsetMin = Vector2.zero;
        FaderTransform.localScale = Vector3.one;

        FadeChannel[Channel].GetComponent<UnityEngine.UI.Image>().color = new Color(FadeColor.r, FadeColor.g, FadeColor.b, 0);
        Routines[Channel] = FadeSequence(FadeChannel[Channel], Channel, Duration, InFraction, OutFraction, FadeColor.a);
        StartCoroutine(Routines[Channel]);
    }

    /// <summary>
    /// Clear the designated channel from any on-going fade
    /// </summary>
    /// <param name="Channel">The Fade Chanel to be clear</param>
    public void RemoveFade(int Channel)
    {
        if (FadeChannel[Channel] != null)
        {
            ObjectManager.instance.RecycleObject(FadeChannel[Channel], null, 0f);
            StopCoroutine(Routines[Channel]);
            FadeChannel[Channel] = null;
        }
    }

    /// <summary>
    /// The coroutine sequence for the fade behavior
    /// </summary>
    /// <param name="FaderObject">The fader object to be instantiated</param>
    /// <param name="Channel">The fade channel</param>
    /// <param name="Duration">The Fade duration</param>
    /// <param name="InFraction">The fraction of the Fade block in, from 0 to 1</param>
    /// <param name="OutFraction">The fraction of the Fade block out, from 0 to 1</param>
    /// <param name="MaxAlpha">The alpha</param>
    /// <returns></returns>
    private IEnumerator FadeSequence(GameObject FaderObject, int Channel, float Duration, float InFraction, float OutFraction, float MaxAlpha)
    {
        UnityEngine.UI.Image FaderImage = FaderObject.GetComponent<UnityEngine.UI.Image>();
        // Worked numbers for Duration 10, InFraction 0.2 and OutFraction 0.3: InPart is 8, OutPart
        // is 3 and IdlePart is 5. The alpha rises over the first 2 seconds, holds for the next 5
        // and falls over the last 3; InFraction plus OutFraction must not exceed 1.
        float TimeRemaining = Duration;
        float InPart = Duration - (InFraction * Duration);
        float OutPart = OutFraction * Duration;
        float IdlePart = InPart - OutPart;

        while (TimeRemaining > 0)
        {
            if (TimeRemaining > InPart)
            {
                FaderImage.color = new Color(FaderImage.color.r, FaderImage.color.g, FaderImage.color.b, MaxAlpha - (MaxAlpha * ((TimeRemaining - IdlePart - OutPart) / (Duration - IdlePart - OutPart))));
            }
            else if (TimeRemaining < OutPart)
            {
                FaderImage.color = new Color(FaderImage.color.r, FaderImage.color.g, FaderImage.color.b, MaxAlpha * (TimeRemaining / OutPart));
            }

            TimeRemaining -= Time.deltaTime;
            yield return null;
        }

        // Frees the channel when the fade ends.
        RemoveFade(Channel);
    }
}
