/*
 * On first play, shown by the first mission of the first chapter not being cleared, fades each
 * tutorial group in, holds it for Delay, then fades it out over 1 s. The pause button stays
 * disabled until all groups are done, and only then do waves auto-start. Otherwise waves
 * auto-start immediately.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialController : MonoBehaviour
{
    public CanvasGroup[] Groups;
    public float Delay;

    public Button PauseButton;

    private void Awake()
    {
        if(!DataManager.instance.ActiveSaveData.SavedChapters[0].SavedMissions[0].IsCleared)
        {
            StartCoroutine(MainCoroutine());
        }
        else
        {
            WaveManager.instance.AutoStart = true;
        }
    }

    IEnumerator MainCoroutine()
    {
        PauseButton.interactable = false;
        for (int i = 0; i < Groups.Length; i++)
        {
            Groups[i].DOFade(1, 1);
            yield return Yielders.Get(Delay);
            Groups[i].DOFade(0, 1);
            // Waits out the 1 s fade-out so groups never overlap.
            yield return Yielders.Get(1);
        }
        WaveManager.instance.AutoStart = true;
        PauseButton.interactable = true;
    }
}
