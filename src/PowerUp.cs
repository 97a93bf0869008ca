/*
 * A pooled pickup. Each enable restores its particle settings and starts a 30-second lifetime of
 * drifting and shrinking, after which it scales out over a second and is recycled. When the player
 * touches it, it spawns its assigned item object, plays its pickup effects and becomes removable
 * through RemoveGameObject.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class PowerUp : MonoBehaviour
{
    private const float removalTime = 30f;

    public ParticleSystem Particles;
    public ParticleSystem Ring1;
    public ParticleSystem Ring2;
    public SpriteRenderer Icon;
    public TextMesh Label;
    public AudioClip Clip;

    public GameObject SpawnedObject;

    private float TimeSpawned;
    private bool AllowRemove;

    private float[] DefSettings;

    void Awake()
    {
        // Defaults are cached once because ParticleBurst overwrites these values, and a recycled
        // pickup must start from them again.
        DefSettings = new float[5];
        DefSettings[0] = Particles.startLifetime;
        DefSettings[1] = Particles.startSpeed;
        DefSettings[2] = Particles.startSize;
        DefSettings[3] = Ring2.startLifetime;
        DefSettings[4] = Ring2.startSize;
    }

    void OnEnable()
    {
        GetComponent<CircleCollider2D>().enabled = true;
        TimeSpawned = Time.time;
        AllowRemove = false;
        Particles.loop = true;
        Ring1.loop = true;
        Ring2.loop = true;
        Particles.startLifetime = DefSettings[0];
        Particles.startSpeed = DefSettings[1];
        Particles.startSize = DefSettings[2];
        Ring2.startLifetime = DefSettings[3];
        Ring2.startSize = DefSettings[4];
        StartCoroutine(Lifetime());
    }

    IEnumerator Lifetime()
    {
        float killtime = Time.time + removalTime;

        while (Time.time < killtime)
        {
            // Velocity (sin t, cos t) has length 1 and turns one radian per second, so the pickup
            // drifts in a slow circle.
            GetComponent<Rigidbody2D>().velocity = new Vector2(Mathf.Sin(Time.time - TimeSpawned) * 1f, Mathf.Cos(Time.time - TimeSpawned) * 1f);
            // Shrinks linearly from 1 at spawn to 0.65 at the end, e.g. 0.825 with 15 s left, plus
            // a ±0.075 wobble.
            float baseSize = 0.65f + 0.35f * ((killtime - Time.time) / removalTime);
            transform.localScale = new Vector3(baseSize + 0.075f * Mathf.Sin((Time.time - TimeSpawned) * 10f), baseSize + 0.075f * Mathf.Sin((Time.time - TimeSpawned) * 10f), 1f);
            yield return null;
        }

        transform.DOScale(0f, 1f);
        yield return Yielders.Get(1f);
        ObjectManager.instance.RecycleObject(gameObject, null);
    }

    void OnTriggerEnter2D(Collider2D ObjectHit)
    {
        if (ObjectHit.tag == "Player")
        {
            ObjectManager.instance.RespawnObject(SpawnedObject, transform.position, transform.rotation);
            GetComponent<Animator>().SetTrigger("Get");
            // Disabling the collider stops the same pickup from being collected again.
            GetComponent<CircleCollider2D>().enabled = false;
            GetComponent<AudioSource>().Play();
            ParticleBurst();
            AllowRemove = true;
        }
    }

    void ParticleBurst()
    {
        Particles.loop = false;
        Ring1.loop = false;
        Ring2.loop = false;
        Particles.startLifetime = 0.75f;
        Particles.startSpeed = 15f;
        Particles.startSize = 1.3f;
        Particles.Emit(100);
        Ring2.startLifetime = 0.7f;
        Ring2.startSize = removalTime;
        Ring2.Emit(5);
        ScreenFader.instance.ScreenFade(0.5f, 3, true, 0.5f, 0.5f, Color.white);
    }

    public void RemoveGameObject()
    {
        // Recycling happens only after a pickup; before that the call does nothing.
        if (AllowRemove)
        {
            ObjectManager.instance.RecycleObject(gameObject, null);
        }
    }
}
