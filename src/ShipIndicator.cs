using UnityEngine;
using DG.Tweening;

/// <summary>
/// Follows the player each frame, spinning at 300 degrees per second while fading and pulsing the
/// hitbox glow.
/// </summary>
public class ShipIndicator : MonoBehaviour
{
    public Transform HitboxGlow;
    private Transform PlayerTransform;

    private SpriteRenderer spriteComp;

    // Start is called before the first frame update
    void Start()
    {
        PlayerTransform = WaveManager.instance.Player.transform;
        spriteComp = GetComponent<SpriteRenderer>();

        // Loops of -1 repeat for ever; Yoyo bounces alpha between 0.1 and its start value.
        spriteComp.DOFade(0.1f, 0.25f).SetLoops(-1, LoopType.Yoyo);
        HitboxGlow.DOScale(0f, 0.1f).SetLoops(-1, LoopType.Yoyo);
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = PlayerTransform.position;
        transform.Rotate((new Vector3(0, 0, 300)) * Time.deltaTime);
    }
}
