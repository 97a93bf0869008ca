using UnityEngine;
using DG.Tweening;
// Sequence cheatsheet:
// https://ia601606.us.archive.org/23/items/DOTweenDocumentationAndCheatsheets/DOTween%20-%20Sequencing%20Cheatsheet.pdf

public class Sequences : MonoBehaviour
{
    public Transform target;

    // Start is called before the first frame update
    void Start()
    {
        Sequence mySequence = DOTween.Sequence();
        // Duration(true) is read after the first three calls have run, so the X move lasts 2 s (1
        // s for the joined move and rotation, plus 1 s for the scale). SetLoops comes later and is
        // not counted.
        mySequence.Append(target.DOMoveY(2, 1))
            .Join(target.DORotate(new Vector3(0, 135, 0), 1))
            .Append(target.DOScaleY(0.2f, 1))
        // WARNING - If your sequence doesn't need to use the .Duration method, consider moving the line where you create your sequence inside your tweenLoop
        // (if you have one) in order to re-create it every time it completes. In this way, the sequence durations will refresh for your next tween-loop,
        // because even if you rewind a yoyoed sequence, the duration of the method is still bound to the last state of the sequence when it stops.
            .Insert(0, target.DOMoveX(4, mySequence.Duration(true)).SetRelative())
            .SetLoops(4, LoopType.Yoyo);
    }
}
