// Stand-in for Unity's Component, Behaviour and MonoBehaviour (UnityEngine): a part of a GameObject; the
// engine sends it messages (Awake, OnEnable, Start, Update...) found by reflection; MonoBehaviour runs coroutines.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        // Lifecycle: Awake called; Start called; OnEnable sent and not yet OnDisable (Behaviours: active and
        // enabled); waiting for the end of a scene build; being destroyed.
        internal bool awoken;
        internal bool started;
        internal bool live;
        internal int livePass; // the Tick pass during which it last became live
        internal bool deferred;
        internal bool destroying;

        public GameObject gameObject => owner;

        public Transform transform => owner.transform;

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return owner.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return owner.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        // Changing it sends OnEnable/OnDisable when the object is active.
        public bool enabled
        {
            get
            {
                return enabledFlag;
            }
            set
            {
                if (enabledFlag != value)
                {
                    enabledFlag = value;
                    Engine.RefreshLive(this);
                }
            }
        }

        // Enabled, on an active scene object.
        public bool isActiveAndEnabled => enabledFlag && !destroyed && !owner.isAsset && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        // Calls the method of that name (any access level, with the value if it takes one); StopCoroutine(name)
        // stops what it started.
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName, out int parameters);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started: " + GetType().Name + " has no such method.");
                return null;
            }
            IEnumerator routine = (IEnumerator)method.Invoke(this, parameters == 0 ? null : new[] { value });
            return Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutines.Stop(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.owner, this))
            {
                Coroutines.Stop(routine);
            }
        }

        public void StopCoroutine(string methodName)
        {
            Coroutines.StopAll(this, methodName);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this, null);
        }
    }
}
