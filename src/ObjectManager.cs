/*
 * Pools GameObjects per prefab so that spawning reuses inactive instances instead of instantiating
 * new ones. Pools are keyed by prefab name, and every pooled instance is renamed to that name;
 * this is how RecycleObject finds the pool an object belongs to. RespawnObject pops an instance,
 * creating a pool or one extra instance first when needed. RecycleObject deactivates an instance
 * and pushes it back, optionally after letting detached particle systems play out. Idle instances
 * sit under a per-prefab folder object beneath the manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectManager : MonoBehaviour {
    private static ObjectManager _instance;
    public List<PoolData> PoolDatas;

    public static ObjectManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<ObjectManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Maps prefab names to pools. A duplicate prefab name in PoolDatas makes Awake throw, because
    /// Dictionary.Add rejects existing keys.
    /// </summary>
    private Dictionary<string, PoolData> objPoolDic = new Dictionary<string, PoolData>();

    void Awake()
    {
        for (int i = 0; i < PoolDatas.Count; i++)
        {
            PoolDatas[i].InitPool();
            objPoolDic.Add(PoolDatas[i].Prefab.name, PoolDatas[i]);
        }
    }

    public bool IsObjectPooled(GameObject sample)
    {
        return objPoolDic.ContainsKey(sample.name);
    }

    /// <summary>
    /// Grows an existing pool by Quantity, or creates one holding Quantity instances.
    /// </summary>
    public void AddPool(GameObject Prefab, int Quantity)
    {
        PoolData temp;
        if (objPoolDic.TryGetValue(Prefab.name, out temp))
        {
            temp.Add(Quantity);
        }
        else
        {
            PoolData tempPool = new PoolData();
            tempPool.Prefab = Prefab;
            tempPool.Quantity = Quantity;
            tempPool.InitPool();
            objPoolDic.Add(Prefab.name, tempPool);
        }
    }

    public GameObject RespawnObject(GameObject Prefab, Vector3 Position, Quaternion Rotation)
    {
        /* Cek Key-nya di dict,
         * kalo gaada buat baru kemudian di add ke dictionary,
         * kemudian cek lagi,
         * kalo ada lanjut
         * terus cek PoolData:
         * kalo ada, gausa instantiate,
         * kalo gaada, instantiate
         * terus pop GameObject-nya
         * terus respawn */

        PoolData tempPoolData;
        // An unknown prefab gets a new pool with one instance. An empty existing pool gets one
        // extra instance, created at the target pose and counted in Quantity. In both cases the
        // Pop below has something to take.
        if (!objPoolDic.TryGetValue(Prefab.name, out tempPoolData))
        {
            AddPool(Prefab, 1);
            tempPoolData = objPoolDic[Prefab.name];
        }
        else if (tempPoolData.Pool.Count == 0)
        {
            GameObject obj = Instantiate(tempPoolData.Prefab, Position, Rotation);
            obj.name = tempPoolData.Folder.name;
            obj.transform.SetParent(tempPoolData.Folder.transform);
            tempPoolData.Quantity++;
            tempPoolData.Pool.Push(obj);
        }

        GameObject result = tempPoolData.Pool.Pop();

        result.transform.SetParent(null);
        result.transform.position = Position;
        result.transform.rotation = Rotation;
        result.SetActive(true);
        // ReactivateTrail restores the trail time one frame later, undoing the sign flip applied
        // in RecycleObject.
        if (tempPoolData.HaveTrail)
        {
            StartCoroutine(ReactivateTrail(result));
        }

        return result;
    }

    /// <summary>
    /// Only objects whose name is a pool key can be recycled, since otherwise the dictionary lookup
    /// throws. When particle systems are passed, the work moves to RecycleCoroutine.
    /// </summary>
    public void RecycleObject(GameObject MainObject, GameObject[] ParticleSystems = null, float Delay = 0, bool UseMainParent = false)
    {
        /* 
         * deactivate gameObject
         * masukkan gameObject ke dalam stack
         */

        if (ParticleSystems != null && ParticleSystems.Length > 0)
        {
            StartCoroutine(RecycleCoroutine(MainObject, ParticleSystems, Delay, UseMainParent));
            return;
        }
        
        TrailRenderer MainObjectTrail = MainObject.GetComponent<TrailRenderer>();
        if (MainObjectTrail)
        {
            // Flips the trail time negative while the object is pooled; a later respawn restores
            // its absolute value.
            MainObjectTrail.time = -MainObjectTrail.time;
        } 

        MainObject.SetActive(false);

        MainObject.transform.SetParent(objPoolDic[MainObject.name].Folder.transform);
        
        objPoolDic[MainObject.name].Pool.Push(MainObject);
    }

    IEnumerator ReactivateTrail(GameObject MainObject)
    {
        yield return null;
        MainObject.GetComponent<TrailRenderer>().time = Mathf.Abs(MainObject.GetComponent<TrailRenderer>().time);
    }

    /// <summary>
    /// Each particle system is detached to the main object's parent (when UseMainParent) or to the
    /// scene root, then stopped while the main object is hidden. After waiting Delay, the coroutine
    /// reattaches each system with its saved local position and rotation and pushes the main object
    /// back into its pool.
    /// </summary>
    IEnumerator RecycleCoroutine(GameObject MainObject, GameObject[] ParticleSystems, float Delay, bool UseMainParent, TrailRenderer Trail = null)
    {
        Transform[] Parents = new Transform[ParticleSystems.Length];
        Vector3[] LocalPos = new Vector3[ParticleSystems.Length];
        Quaternion[] LocalRot = new Quaternion[ParticleSystems.Length];

        {
            if (ParticleSystems.Length > 0)
            {
                for (int i = 0; i < ParticleSystems.Length; i++)
                {
                    Parents[i] = ParticleSystems[i].transform.parent;
                    LocalPos[i] = ParticleSystems[i].transform.localPosition;
                    LocalRot[i] = ParticleSystems[i].transform.localRotation;
                    ParticleSystems[i].transform.parent = (UseMainParent) ? MainObject.transform.parent : null;

                    ParticleSystem PSComp = ParticleSystems[i].GetComponent<ParticleSystem>();
                    if (PSComp)
                        PSComp.Stop();
                }
            }

            MainObject.SetActive(false);

            if (ParticleSystems.Length > 0)
            {
                yield return Yielders.Get(Delay);

                if (ParticleSystems.Length > 0)
                {
                    for (int i = 0; i < ParticleSystems.Length; i++)
                    {
                        ParticleSystems[i].transform.SetParent(Parents[i]);
                        ParticleSystems[i].transform.localPosition = LocalPos[i];
                        ParticleSystems[i].transform.localRotation = LocalRot[i];
                    }
                }
            }

            MainObject.transform.SetParent(objPoolDic[MainObject.name].Folder.transform);
            objPoolDic[MainObject.name].Pool.Push(MainObject);
        }
    }

    [System.Serializable]
    public class PoolData
    {
        public string Name;
        public GameObject Prefab;
        public int Quantity;
        public Stack<GameObject> Pool = new Stack<GameObject>();
        public GameObject Folder;
        public bool HaveTrail;

        /// <summary>
        /// Needs Prefab and Quantity set beforehand. It creates the folder under
        /// ObjectManager.instance, marks HaveTrail when the prefab has a TrailRenderer, and fills
        /// the pool with Quantity clones.
        /// </summary>
        public void InitPool()
        {
            Folder = new GameObject();
            Folder.transform.SetParent(ObjectManager.instance.transform);
            Folder.name = Prefab.name;
            Name = Prefab.name;

            TrailRenderer PrefabTrail = Prefab.GetComponent<TrailRenderer>();
            if (PrefabTrail)
            {
                HaveTrail = true;
            }

            for (int i = 0; i < Quantity; i++)
            {
                InstantiateNewObject();
            }
        }

        /// <summary>
        /// Raises Quantity and adds that many new inactive clones.
        /// </summary>
        public void Add(int quantity = 1)
        {
            Quantity += quantity;
            for (int i = 0; i < quantity; i++)
            {
                InstantiateNewObject();
            }
        }

        /// <summary>
        /// The prefab is deactivated during Instantiate so the clone starts inactive, and the
        /// prefab's own active state is restored afterwards.
        /// </summary>
        void InstantiateNewObject()
        {
            bool isActive = Prefab.activeSelf;
            Prefab.SetActive(false);

            GameObject obj = Instantiate(Prefab, Vector3.zero, Quaternion.identity);
            obj.name = Folder.name;
            obj.transform.SetParent(Folder.transform);
            Pool.Push(obj);

            Prefab.SetActive(isActive);
        }
    }
}
