/*
 * Drives the ability button's indicator through two phases: a cooldown phase that fills a circle
 * from the player's ShipActiveAbility CooldownProgress each frame, and a ready phase that pulses
 * the indicator until the ability is used. Clicks and joystick buttons 0 and 16 both go to
 * AbilityPressed. AbilityPressed either uses the ability and restarts the cooldown phase or
 * flashes a cooldown notice.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AbilityButton : MonoBehaviour
{
    public CanvasGroup Indicator;
    public Image IndicatorCircle;
    public Text IndicatorText;
    
    public bool IsAbilityReady;

    private ShipActiveAbility abilityComp;

    /// <summary>
    /// Holds the running ReadyPhase so a later CooldownPhase can stop it; it stays null until the
    /// first cooldown finishes.
    /// </summary>
    private IEnumerator readyPhaseCoroutine;

    private RectTransform indicatorRect;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() => AbilityPressed());
        abilityComp = GameManager.instance.Player.GetComponent<ShipActiveAbility>();
        indicatorRect = Indicator.GetComponent<RectTransform>();

        StartCoroutine(CooldownPhase());
    }

    IEnumerator CooldownPhase()
    {
        // Using the ability while the ready pulse runs must end that loop and its in-flight
        // tweens, or they would keep fading and scaling the indicator during the new cooldown.
        if (readyPhaseCoroutine != null)
        {
            StopCoroutine(readyPhaseCoroutine);
            Indicator.DOKill();
            indicatorRect.DOKill();
        }
        Indicator.alpha = 1;
        // Hides the text by zeroing only its alpha, keeping its color.
        IndicatorText.color = new Color(IndicatorText.color.r, IndicatorText.color.g, IndicatorText.color.b, 0);
        indicatorRect.localScale = Vector3.one;
        // CooldownProgress is used as a 0-to-1 fraction; for example 0.4 fills 40% of the circle.
        while (abilityComp.CooldownProgress < 1)
        {
            IndicatorCircle.fillAmount = abilityComp.CooldownProgress;
            yield return null;
        }

        readyPhaseCoroutine = ReadyPhase();
        StartCoroutine(readyPhaseCoroutine);
    }

    IEnumerator ReadyPhase()
    {
        IndicatorText.text = "ABILITY READY";
        IndicatorText.color = new Color(IndicatorText.color.r, IndicatorText.color.g, IndicatorText.color.b, 1);
        // Each pass resets alpha and scale, then tweens to invisible and 1.25x over 0.3 s, so the
        // indicator pulses outward until CooldownPhase stops it.
        while (true)
        {
            Indicator.alpha = 1;
            indicatorRect.localScale = Vector3.one;
            Indicator.DOFade(0, 0.3f);
            indicatorRect.DOScale(1.25f, 0.3f);
            yield return Yielders.Get(0.3f);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(KeyCode.JoystickButton16))
        {
            AbilityPressed();
        }
    }

    void AbilityPressed()
    {
        // Pressing early doesn't use the ability; it shows a notice that fades out over half a
        // second.
        if (abilityComp.CooldownProgress < 1)
        {
            IndicatorText.color = new Color(IndicatorText.color.r, IndicatorText.color.g, IndicatorText.color.b, 1);
            IndicatorText.text = "ABILITY COOLDOWN";
            IndicatorText.DOFade(0, 0.5f);
        }
        else
        {
            abilityComp.UseAbility();
            StartCoroutine(CooldownPhase());
        }
    }

}
