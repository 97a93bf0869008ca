using UnityEngine;

/// <summary>
/// Makes an enemy a power-up cache: when it is destroyed it drops a random unlocked power-up of
/// its type. Each of PowerUpManager's caches (WeaponCache, DevastationCache, RestorationCache)
/// carries the matching DropType.
/// </summary>
public class EnemyPowerUp : MonoBehaviour
{
    public PowerUpType DropType; //Kind of power-up this cache drops

    //Called from Enemy when the destroy sequence is finished
    public void PowerUpOnEnemyDestroyed()
    {
        PowerUpManager.instance.SpawnPowerUp(DropType, transform.position);
    }
}
