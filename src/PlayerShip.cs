/*
 * Holds the player ship's health and its damage, shield and death sequence. Every hit raises a
 * timed shield that makes the ship invulnerable, and a hit that uses up the remaining health
 * starts PlayerDestroyed. That coroutine plays explosions, then either lets FalconReborn revive
 * the ship or tells WaveManager the player is gone. RefreshShip restores health, collision,
 * movement and a longer opening shield each time the ship is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PlayerShip : MonoBehaviour
{
    //Core
    public int MaxHealth;
    public int CurrentHealth;
    public float Speed;
    public float ShieldTime;

    //References
    public GameObject ShieldObject;
    public GameObject Explosion;
    public GameObject ExplosionMini;

    //Local
    public int ExplosionSize = 1;
    public float ExplosionDelay;
    public bool IsInvulnerable;

    private Animation ShieldAnim;
    private CircleCollider2D colliderComp;
    private ShipActiveAbility activeAbilityComp;
    private PlayerShipMovement movementComp;
    private FalconReborn rebornComp;

    private void Awake()
    {
        ShieldObject = transform.Find("Shield").gameObject;
        ShieldAnim = ShieldObject.GetComponent<Animation>();
        movementComp = GetComponent<PlayerShipMovement>();
        colliderComp = GetComponent<CircleCollider2D>();
        rebornComp = GetComponent<FalconReborn>();
    }
    #region Core
    private void OnEnable()
    {
        RefreshShip();
    }

    //Handles refresh of ship at the start of each wave
    public void RefreshShip()
    {
        CurrentHealth = MaxHealth;
        colliderComp.enabled = true;
        movementComp.AllowMove = true;
        // StartCoroutine runs StopShield up to its first yield at once, so it reads the 5 second
        // value before ShieldTime is restored.
        float temp = ShieldTime;
        ShieldTime = 5;
        OpenShield();
        ShieldTime = temp;
    }

    public void DamagePlayer(int Damage)
    {
        if (!IsInvulnerable)
        {
            OpenShield();
            // Checked before subtracting, e.g. health 3 and damage 3 destroy the ship and leave
            // health at 0.
            if (CurrentHealth <= Damage)
            {
                // Turning the collider off stops further hits while the death sequence plays.
                colliderComp.enabled = false;
                StartCoroutine(PlayerDestroyed());
            }
            CurrentHealth -= Damage;
            ScreenFader.instance.ScreenFade(0.4f, 0, true, 0, 1f, new Color(1, 0, 0, 1));
            Camera.main.GetComponent<CameraMovement>().ScreenShake(0.5f, 3.5f);

            //Achievement event
            ScoreManager.instance.ScoreOnPlayerHit();
        }
    }

    private IEnumerator PlayerDestroyed()
    {
        //Set on Destroyed State
        GetComponent<PlayerShipMovement>().AllowMove = false;
        //Spawn mini explosions
        for (int i = 0; i < ExplosionSize; i++)
        {
            if (ExplosionMini)
            {

                // Offsets fall in a square of side ExplosionSize around the ship, e.g. size 4
                // gives -2 to 2 on each axis.
                Vector2 RandomPoint = new Vector2(transform.position.x + UnityEngine.Random.Range(-(float)ExplosionSize / 2, (float)ExplosionSize / 2), transform.position.y + UnityEngine.Random.Range(-(float)ExplosionSize / 2, (float)ExplosionSize / 2));
                ObjectManager.instance.RespawnObject(ExplosionMini, RandomPoint, transform.rotation);
                yield return Yielders.Get(ExplosionDelay);
            }
        }
        //Spawn final explosion
        if (Explosion)
        {
            ObjectManager.instance.RespawnObject(Explosion, transform.position, transform.rotation);
            ScreenFader.instance.ScreenFade(2, 0, true, 0.1f, 0.9f, Color.white);
        }

        if (rebornComp)
        {
            if (rebornComp.IsRebornEX)
            {
                ObjectManager.instance.RespawnObject(rebornComp.PrefabEX, transform.position, Quaternion.identity);
            }

            // When a reborn is available the aura shrinks from scale 20 to zero over 1.25 seconds,
            // the ship is revived and WaveManager is never told of the loss.
            if (rebornComp.IsAvailable)
            {
                Transform aura = transform.Find("Aura");
                aura.gameObject.SetActive(true);
                aura.localScale = Vector3.one * 20;
                aura.DOScale(0f, 1.25f);
                yield return Yielders.Get(1.25f);
                aura.gameObject.SetActive(false);
                rebornComp.ExecuteReborn(false);
                yield break;
            }         
        }
        WaveManager.instance.OnPlayerDestroyed();
    }

    public void OpenShield()
    {
        IsInvulnerable = true;
        ShieldAnim["ShieldAnim"].speed = 1;
        ShieldAnim.Play("ShieldAnim");
        StartCoroutine(StopShield());
    }

    //Stops Shield after a few seconds
    private IEnumerator StopShield()
    {
        yield return Yielders.Get(ShieldTime);
        // Plays the shield animation backwards from its end, closing the shield before
        // invulnerability ends.
        ShieldAnim["ShieldAnim"].speed = -1;
        ShieldAnim["ShieldAnim"].time = ShieldAnim["ShieldAnim"].length;
        ShieldAnim.Play("ShieldAnim");
        IsInvulnerable = false;
    }
    #endregion
}
