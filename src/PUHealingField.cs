/*
 * Heals the player by HealPerTick while the player's collider stays inside this trigger, at most
 * once every 0.2 s, clamping health to MaxHealth and flashing the screen green on each heal.
 */
using UnityEngine;

public class PUHealingField : MonoBehaviour
{
    public int HealPerTick;

    private PlayerShip playerCache;
    private float lastHeal;

    private void Awake()
    {
        playerCache = WaveManager.instance.Player.GetComponent<PlayerShip>();
    }

    private void OnTriggerStay2D(Collider2D obj)
    {
        // lastHeal starts at 0, so the first contact heals at once. Each heal pushes the next one
        // 0.2 s later.
        if (Time.time > lastHeal && obj.gameObject == WaveManager.instance.Player)
        {
            playerCache.CurrentHealth += HealPerTick;
            if (playerCache.CurrentHealth > playerCache.MaxHealth)
            {
                playerCache.CurrentHealth = playerCache.MaxHealth;
            }
            ScreenFader.instance.ScreenFade(0.2f, ScreenFader.Direction.SingleFade, false, 0.2f, 0.8f, new Color32(0, 255, 100, 50));
            lastHeal = Time.time + 0.2f;
        }
    }
}
