using System.Collections.Generic;
using UnityEngine;

//This is stores EnemyList and enemy data, the data is used to map all specified related enemy functions here
public class EnemyManager : MonoBehaviour
{
    //This is class to store all enemy data, contains name, prefab, value
    [System.Serializable]
    public class EnemyData
    {
        public string EnemyName;
        public Enemy PrefabComponent;
        public int Value;
    }

    //Singleton pattern, return static instance of this class
    private static EnemyManager _instance;
    /// <summary>
    /// Lazily found scene object; returns null if no EnemyManager exists in the scene.
    /// </summary>
    public static EnemyManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<EnemyManager>();
            }

            return _instance;
        }
    }

    public EnemyData[] EnemyList;
    public Color DamageFlashColor; //This is Color for enemy damaged tinting
    public Color HealFlashColor; //This is Color for enemy healed tinting
    public Color DestroyedEnemiesColor; //Default color on destroyed enemy object

    public List<GameObject> ActiveEnemies = new List<GameObject>(); //Comparing the active enemies to generate Spawner enemy amount
    public List<GameObject> ActiveCaches = new List<GameObject>(); //Table for all caches
    public int CurrentTotalEnemyValues; //Total value of enemies to control how many enemies on the level

    public List<GameObject> DamageableObjects = new List<GameObject>(); //Object that can be damaged by Bullet and every other weapons

    private void Awake()
    {
        for (int i = 0; i < EnemyList.Length; i++)
        {
            // Writes into the prefab components, so GetEnemyValue can match spawned copies that
            // carry the same index.
            EnemyList[i].PrefabComponent.EnemyIndex = i;
        }
    }

    //Get matching enemy 'actual prefab' from string reference in EnemyList
    public Enemy GetEnemyFromString(string name)
    {
        for (int i = 0; i < EnemyList.Length; i++)
        {
            if (name == EnemyList[i].EnemyName)
                return EnemyList[i].PrefabComponent;
        }

        // Name matching is exact and case-sensitive; an unknown name returns null.
        return null;
    }

    //Used in waveManager to count each active enemies, called when spawning
    public void AddActiveEnemy(GameObject enemyObject)
    {
        ActiveEnemies.Add(enemyObject);
        // Value is tracked together with the list; Add and Remove must be paired, or the total
        // drifts.
        CurrentTotalEnemyValues += GetEnemyValue(enemyObject.GetComponent<Enemy>());
    }
    public void RemoveActiveEnemy(GameObject enemyObject)
    {
        ActiveEnemies.Remove(enemyObject);
        CurrentTotalEnemyValues -= GetEnemyValue(enemyObject.GetComponent<Enemy>());
    }

    //Used in Bullet to detect Enemy objects and home into them, called on spawn
    public void AddDamageableObject(GameObject obj)
    {
        DamageableObjects.Add(obj);
        // Every damageable object also gets an edge indicator, so the indicator system must exist
        // in the scene.
        EnemyIndicatorSystem.instance.AttachIndicator(obj.transform);
    }
    public void RemoveDamageableObject(GameObject obj)
    {
        DamageableObjects.Remove(obj);
        EnemyIndicatorSystem.instance.RemoveIndicator(obj.transform);
    }


    //Get the nearest cache
    public Vector3 GetNearestCache(Vector3 position, float maxDistance = Mathf.Infinity)
    {
        // Compares squared distances to avoid square roots; the default of infinity stays infinity
        // when squared.
        maxDistance = maxDistance * maxDistance;
        float mn = maxDistance;
        Vector3 cachePosition = Vector3.zero;
        for (int i = 0; i < ActiveCaches.Count; i++)
        {
            float sqrDist = (ActiveCaches[i].transform.position - position).sqrMagnitude;
            if (sqrDist < mn)
            {
                mn = sqrDist;
                cachePosition = ActiveCaches[i].transform.position;
            }
        }
        // Returns Vector3.zero when nothing is within range or the list is empty, which cannot be
        // told apart from a real hit at the origin.
        return cachePosition;
    }

    //Get the nearest enemy
    public Vector3 GetNearestEnemy(Vector3 position, float maxDistance = Mathf.Infinity)
    {
        maxDistance = maxDistance * maxDistance;
        float mn = maxDistance;
        Vector3 enemyPosition = Vector3.zero;
        for (int i = 0; i < ActiveEnemies.Count; i++)
        {
            float sqrDist = (ActiveEnemies[i].transform.position - position).sqrMagnitude;
            if (sqrDist < mn)
            {
                mn = sqrDist;
                enemyPosition = ActiveEnemies[i].transform.position;
            }
        }
        return enemyPosition;
    }

    //Get the nearest damageable object
    public Vector3 GetNearestDamageableObject(Vector3 position, float maxDistance = Mathf.Infinity)
    {
        maxDistance = maxDistance * maxDistance;
        float mn = maxDistance;
        Vector3 enemyPosition = Vector3.zero;
        for (int i = 0; i < DamageableObjects.Count; i++)
        {
            float sqrDist = (DamageableObjects[i].transform.position - position).sqrMagnitude;
            if (sqrDist < mn)
            {
                mn = sqrDist;
                enemyPosition = DamageableObjects[i].transform.position;
            }
        }
        return enemyPosition;
    }

    //Get enemy 'value' from reference in ActiveEnemies list
    public int GetEnemyValue(Enemy enemyComponent)
    {
        // Linear search by EnemyIndex; an enemy not in EnemyList counts as value 0.
        for (int i = 0; i < EnemyList.Length; i++)
        {
            if(EnemyList[i].PrefabComponent.EnemyIndex == enemyComponent.EnemyIndex)
            {
                return EnemyList[i].Value;
            }
        }

        return 0;
    }
}
