using System.Collections;
using UnityEngine;

using DG.Tweening;

public class MoveSequencer : MonoBehaviour
{

    /// <summary>
    /// The target Transform to orbit around.
    /// </summary>
    public Transform OrbitTarget;

    /// <summary>
    /// The target Vector2 to move to.
    /// </summary>
    public Vector2 VectorTarget;

    /// <summary>
    /// Orbital speed in radians per second, or duration in seconds of one linear move.
    /// </summary>
    public float Speed;

    void OnEnable()
    {
        StartCoroutine(MainCoroutine());
    }

    IEnumerator MainCoroutine()
    {
        if(OrbitTarget)
        {
            // The start angle and radius are taken from the current offset, so the orbit continues
            // from where the object already is.
            float angle = Mathf.Atan2(transform.position.y - OrbitTarget.position.y, transform.position.x - OrbitTarget.position.x);
            float dist = new Vector2(transform.position.x - OrbitTarget.position.x, transform.position.y - OrbitTarget.position.y).magnitude;
            while (true) {
                // Speed is added as radians per second, and a negative value orbits the other way.
                angle += Speed * Time.deltaTime;
                transform.position = OrbitTarget.position + dist * new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0);
                yield return null;
            }
        }
        else 
        {
            // The tween loops forever, going to the target and back. The coroutine ends right
            // after starting it; the tween of an earlier enable is killed first.
            transform.DOKill();
            transform.DOMove(VectorTarget, Speed).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
        }
    }
}
