/*
 * Coroutine for the caller to yield on. It plays the animation, waits 2 seconds, then tweens the
 * background to a near-black colour and waits the tween's 0.5 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SplashScreen : MonoBehaviour
{
    public Animation AnimComp;
    public Image BackgroundImage;

    public IEnumerator SplashSequence()
    {
        AnimComp.Play();
        yield return Yielders.Get(2);

        BackgroundImage.DOColor(new Color32(21, 21, 21, 255), 0.5f);
        yield return Yielders.Get(0.5f);
    }
}
