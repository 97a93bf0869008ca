/*
 * While enabled, loops a sprite or UI image back and forth between its original color and
 * TargetColor.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ColorSequencer : MonoBehaviour {

    public Color TargetColor;
    public float CycleTimeMin;
    public float CycleTimeMax;

    private SpriteRenderer sprendComp;
    private Image imageComp;
    private Color32 origColor;
    private Tweener tweenRef;

    void Awake() {
        sprendComp = GetComponent<SpriteRenderer>();
        // A SpriteRenderer is used if present; otherwise an Image is used.
        if(sprendComp == null) {
            imageComp = GetComponent<Image>();
            origColor = imageComp.color;
        }
        else {
            origColor = sprendComp.color;
        }
    }
    void OnEnable() {
        if(sprendComp) {
            // Resetting to the original color makes each enable start the cycle from the same
            // color, with a new random period between CycleTimeMin and CycleTimeMax.
            sprendComp.color = origColor;
            tweenRef = sprendComp.DOColor(TargetColor, Random.Range(CycleTimeMin, CycleTimeMax)).SetLoops<Tweener>(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
        }
        else {
            imageComp.color = origColor;
            tweenRef = imageComp.DOColor(TargetColor, Random.Range(CycleTimeMin, CycleTimeMax)).SetLoops<Tweener>(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
        }
    }

    void OnDisable() {
        // Kill(false) stops the tween without jumping to its end, so the color stays where it was
        // until the next enable.
        tweenRef.Kill(false);
    }
}
