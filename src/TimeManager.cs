/*
 * Holds the pause state and the intended time scale. SetTimeScale with realvalue true stores the
 * value as CurrentTimescale and applies it. With false it only applies it, which lets pausing set
 * 0 and resuming restore the stored scale. PauseGame toggles the pause window with fades.
 */
using UnityEngine;
using DG.Tweening;

public class TimeManager : MonoBehaviour
{
    #region Instance
    private static TimeManager _instance;
    public static TimeManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TimeManager>();
            }

            return _instance;
        }
    }
    #endregion

    public bool IsPaused;
    public float CurrentTimescale = 1;

    public PauseWindow PauseWindowComponent;

    public void SetTimeScale(float value, bool realvalue)
    {
        if (realvalue)
        {
            CurrentTimescale = value;
            Time.timeScale = CurrentTimescale;
        }
        else
        {
            Time.timeScale = value;
        }
    }

    public void PauseGame()
    {
        if(IsPaused)
        {
            SetTimeScale(CurrentTimescale, false);
            IsPaused = false;


            PauseWindowComponent.GetComponent<CanvasGroup>().DOFade(0, 0.5f).OnComplete(delegate ()
            {
                PauseWindowComponent.gameObject.SetActive(false);
            });


        }
        else
        {
            SetTimeScale(0, false);
            IsPaused = true;
            PauseWindowComponent.gameObject.SetActive(true);
            // SetUpdate(true) runs the fade on unscaled time, since timeScale is 0 here.
            PauseWindowComponent.GetComponent<CanvasGroup>().DOFade(1, 0.5f).SetEase(Ease.OutQuad).SetUpdate(true);
        }
    }

}
