/*
 * Delay seconds after being enabled, damages each damageable Enemy whose collider lies in a
 * circle. When RemoveProjectile is set, it also destroys enemy projectiles there. With DamageScale
 * below 1, damage falls off linearly with distance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SplashDamage : MonoBehaviour
{
    public int Owner, Damage;

    public float Delay, Radius;
    public float DamageScale = 1;

    public bool RemoveProjectile;

    private void OnEnable()
    {
        StartCoroutine(SplashStart());
    }

    IEnumerator SplashStart()
    {
        yield return Yielders.Get(Delay);

        // The query radius is Radius * 2. With falloff, enemies farther than Radius are skipped.
        // Without falloff, everything in the larger circle takes full damage.
        Collider2D[] ObjectsInArea = Physics2D.OverlapCircleAll(transform.position, Radius * 2);

        for (int i = 0; i < ObjectsInArea.Length; i++)
        {
            // Looked up from each collider, so an enemy with several colliders in the area is
            // damaged once per collider.
            Enemy enemy = ObjectsInArea[i].GetComponentInParent<Enemy>();

            if (enemy != null && enemy.IsDamageable)
            {
                int DamageDealt = 0;
                if (DamageScale < 1)
                {
                    float DistanceToCenter = Vector2.Distance(enemy.transform.position, transform.position);
                    if (DistanceToCenter > Radius)
                    {
                        continue;
                    }
                    // Example: with Damage 100, Radius 2 and DamageScale 0.5, an enemy at distance
                    // 1 takes 100 - 50 * 0.5 = 75, and one at distance 2 takes 50. Distance is
                    // measured to the enemy's transform, not its collider.
                    DamageDealt = Mathf.RoundToInt(Damage - ((DistanceToCenter / Radius) * Damage) * (1 - DamageScale));
                }

                else
                {
                    DamageDealt = Damage;
                }
                enemy.Damage(DamageDealt, true, false);
            }

            if(RemoveProjectile && ObjectsInArea[i].tag == "EnemyProjectile")
            {
                ObjectsInArea[i].GetComponent<Projectile>().DestroyProjectile(true);
            }
        }
    }
}
