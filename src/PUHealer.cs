/*
 * Heals the player ship when enabled. It moves onto the player and parents itself there, can open
 * the shield, and after HealingDelay either adds the whole amount at once or one point per tick
 * spread over HealingTime. The amount is HealValue, or that percent of MaxHealth when IsPercent is
 * set. With DestroyAfterFinished set, the object is handed to ObjectManager once healing ends.
 */
using UnityEngine;

public class PUHealer : MonoBehaviour
{
    public int HealValue;
    public bool IsPercent;
    public float HealingTime;
    public float HealingDelay;
    public bool IsInteruptable;
    public bool DestroyAfterFinished;
    public bool ObtainShield;

    public GameObject[] ParticleSystems;

    private PlayerShip playerCache;

    void Awake()
    {
        // Requires WaveManager's Player to exist when this object wakes.
        playerCache = WaveManager.instance.Player.GetComponent<PlayerShip>();
    }

    void OnEnable()
    {
        transform.position = WaveManager.instance.Player.transform.position;
        transform.SetParent(WaveManager.instance.Player.transform);

        if (ObtainShield)
        {
            // OpenShield is called while ShieldTime holds HealingTime, and the previous value is
            // put back right afterwards.
            float oldShieldTime = playerCache.ShieldTime;
            playerCache.ShieldTime = HealingTime;
            playerCache.OpenShield();
            playerCache.ShieldTime = oldShieldTime;
        }

        StartCoroutine(Heal());
    }

    System.Collections.IEnumerator Heal()
    {
        PlayerShip Player = WaveManager.instance.Player.GetComponent<PlayerShip>();
        // With IsPercent, MaxHealth 200 and HealValue 25, Amount is 50.
        float Amount = IsPercent ? Player.MaxHealth * HealValue / 100f : HealValue;
        yield return Yielders.Get(HealingDelay);

        if (HealingTime > 0f)
        {
            var CurrentHP = Player.CurrentHealth;
            // Seconds per point. 50 points over 5 s gives 0.1 s. A fractional Amount such as 12.5
            // runs 13 ticks, because the loop continues while Amount is above zero.
            var tick = 1f / (Amount / HealingTime);
            while (Amount > 0f)
            {
                // If interruptible, healing stops once health falls below the value recorded after
                // the last tick, for example when the player takes damage between ticks.
                if (IsInteruptable && Player.CurrentHealth < CurrentHP)
                {
                    break;
                }

                if (Player.CurrentHealth < Player.MaxHealth)
                {
                    Player.CurrentHealth++;
                }
                else
                {
                    // At full health, the point is still counted against Amount, so the healing
                    // still runs its full time.
                    Player.CurrentHealth = Player.MaxHealth;
                }
                CurrentHP = Player.CurrentHealth;
                Amount -= 1f;
                yield return Yielders.Get(tick);
            }
        }
        else
        {
            // instant heal
            Player.CurrentHealth += Mathf.RoundToInt(Amount);
            // The rounded instant amount may overshoot, so health is clamped to MaxHealth.
            if (Player.CurrentHealth > Player.MaxHealth)
            {
                Player.CurrentHealth = Player.MaxHealth;
            }
        }

        if (DestroyAfterFinished)
        {
            ObjectManager.instance.RecycleObject(this.gameObject, ParticleSystems, 3f, false);
        }
    }
}
