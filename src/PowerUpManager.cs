/*
 * Holds the power-up tables for the run. On Awake it loads the unlocked weapon, restoration and
 * devastation items and registers each item's object with the object pool. Later it spawns a
 * generic pickup dressed with a random item of a given type. It also stores the colour for each
 * type and TimeAffection, which the movement and weapon code use to scale how much slow motion
 * affects the player.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerUpManager : MonoBehaviour
{
    public GameObject PUPrefab;
    /// <summary>
    /// 0 cancels slow motion for the player and 1 leaves it in full, blending linearly between;
    /// time scale 0.5 with 0.5 here gives 1.5 × the velocity.
    /// </summary>
    public float TimeAffection;
    public GameObject WeaponCache;
    public GameObject DevastationCache;
    public GameObject RestorationCache;
    public Color WeaponsColor;
    public Color RestorationsColor;
    public Color DevastationsColor;
    public GameObject BulletRemovePrefab;
    public GameObject ActiveDecoy;
    public GameObject ActiveTimeSlower;
    public List<PULifesteal> Lifesteals = new List<PULifesteal>();

    private static PowerUpManager _instance;
    public static PowerUpManager instance
    {
        get
        {
            // Found with FindObjectOfType on first access and cached; while none exists it stays
            // null and the search repeats on the next access.
            if (_instance == null)
            {
                _instance = FindObjectOfType<PowerUpManager>();
            }

            return _instance;
        }
    }

    private ItemData[] PUWeapons;
    private ItemData[] PURestorations;
    private ItemData[] PUDevastations;

    void Awake()
    {
        // The lists must load before the pools, which read them.
        UpdatePowerUpList();
        CreatePowerUpPool();
    }

    void UpdatePowerUpList()
    {
        PUWeapons = DataManager.instance.GetUnlockedWeaponItemDataList();
        PURestorations = DataManager.instance.GetUnlockedRestorationsItemDataList();
        PUDevastations = DataManager.instance.GetUnlockedDevastationsItemDataList();
    }

    void CreatePowerUpPool()
    {
        for (int i = 0; i < PUWeapons.Length; i++)
        {
            ObjectManager.instance.AddPool(PUWeapons[i].GameObject, 2);
        }

        for (int i = 0; i < PURestorations.Length; i++)
        {
            ObjectManager.instance.AddPool(PURestorations[i].GameObject, 3);
        }

        for (int i = 0; i < PUDevastations.Length; i++)
        {
            ObjectManager.instance.AddPool(PUDevastations[i].GameObject, 3);
        }
    }

    public ItemData GetRandomPowerUpItemData(PowerUpType PUType)
    {
        switch (PUType)
        {
            case PowerUpType.Weapon:
                // Random.Range with ints excludes the maximum, so each unlocked item is equally
                // likely. The list must be non-empty, since Random.Range(0, 0) returns 0 and
                // indexing an empty array throws.
                return PUWeapons[Random.Range(0, PUWeapons.Length)];
            case PowerUpType.Restoration:
                return PURestorations[Random.Range(0, PURestorations.Length)];
            case PowerUpType.Devastation:
                return PUDevastations[Random.Range(0, PUDevastations.Length)];
        }
        return null;
    }

    public void SpawnPowerUp(PowerUpType PUType, Vector3 Position)
    {
        ItemData IData = GetRandomPowerUpItemData(PUType);
        GameObject SpawnedObject = ObjectManager.instance.RespawnObject(PUPrefab, Position, Quaternion.identity);
        Color PUColor = GetPowerUpTypeColor(PUType);
        PowerUp PowerUpComponent = SpawnedObject.GetComponent<PowerUp>();
        PowerUpComponent.Icon.sprite = IData.Icon;
        PowerUpComponent.Icon.color = PUColor;
        PowerUpComponent.Label.text = IData.ShopName;
        PowerUpComponent.Label.color = PUColor;
        PowerUpComponent.Particles.startColor = PUColor;
        PowerUpComponent.Ring1.startColor = PUColor;
        PowerUpComponent.Ring2.startColor = PUColor;
        // On pickup, PowerUp spawns this object, which CreatePowerUpPool registered with the pool.
        PowerUpComponent.SpawnedObject = IData.GameObject;
    }

    public GameObject GetRandomCacheObject()
    {
        // Yields 0, 1 or 2, each with a one-in-three chance, so the final return of null is never
        // reached.
        int cacheIndex = UnityEngine.Random.Range(0, 3);
        switch (cacheIndex)
        {
            case 0:
                return WeaponCache;
            case 1:
                return DevastationCache;
            case 2:
                return RestorationCache;
        }

        return null;
    }

    public Color GetPowerUpTypeColor(PowerUpType PUType)
    {
        switch (PUType)
        {
            case PowerUpType.Weapon:
                return WeaponsColor;
            case PowerUpType.Restoration:
                return RestorationsColor;
            case PowerUpType.Devastation:
                return DevastationsColor;
        }
        return Color.black;
    }
}
