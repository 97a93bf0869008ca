// Stand-in for Unity's GameObject (UnityEngine): name, tag, active flag, a Transform (or RectTransform) and
// components; the static searches look at active scene objects only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformRef;
        internal bool activeFlag = true;
        // Made inside Engine.Prefabs(): receives no messages, is not found, survives scene loads.
        internal bool isAsset;
        internal bool keepOnLoad;
        internal bool destroying;
        private string tagValue = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Engine.Register(this);
            Attach(new Transform());
        }

        // typeof(RectTransform) among the types makes a UI object.
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform => transformRef;

        // Itself, as in Unity.
        public GameObject gameObject => this;

        public string tag
        {
            get { return tagValue; }
            set { tagValue = value; }
        }

        public bool activeSelf => activeFlag;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformRef; t != null; t = t.parentRef)
                {
                    if (!t.owner.activeFlag)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        // Activating runs Awake (the first time) and OnEnable down the hierarchy; deactivating runs OnDisable and
        // stops coroutines. On an asset it only sets the flag.
        public void SetActive(bool value)
        {
            if (activeFlag == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeFlag = value;
            Engine.HierarchyChanged(this, wasActive);
        }

        public bool CompareTag(string tag)
        {
            return tagValue == tag;
        }

        // Works for interfaces and base classes.
        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed)
                {
                    return found;
                }
            }
            return default(T);
        }

        // Depth first, this object first; only active objects unless includeInactive.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return default(T);
            }
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transformRef.children)
            {
                found = child.owner.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        // This object, then its parents; only active objects (Unity 5).
        public T GetComponentInParent<T>()
        {
            for (Transform t = transformRef; t != null; t = t.parentRef)
            {
                if (t.owner.activeInHierarchy)
                {
                    T found = t.owner.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Serialized fields get Unity's defaults; Awake and OnEnable run at once if the object is active (not
        // while a scene is built, not on assets). Adding RectTransform replaces the Transform.
        public Component AddComponent(Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                throw new ArgumentException("AddComponent: " + type + " is not a concrete Component type.");
            }
            if (type == typeof(Transform))
            {
                return transformRef;
            }
            if (type == typeof(RectTransform))
            {
                return UseRectTransform();
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Serializer.ApplyDefaults(c);
            Engine.Wake(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            if (c is Transform t)
            {
                transformRef = t;
            }
            Engine.Register(c);
        }

        // Swaps the Transform for a RectTransform in place: same parent, children and local pose.
        internal RectTransform UseRectTransform()
        {
            if (transformRef is RectTransform existing)
            {
                return existing;
            }
            Transform old = transformRef;
            RectTransform rect = new RectTransform();
            rect.owner = this;
            rect.parentRef = old.parentRef;
            if (old.parentRef != null)
            {
                List<Transform> siblings = old.parentRef.children;
                siblings[siblings.IndexOf(old)] = rect;
            }
            foreach (Transform child in old.children)
            {
                child.parentRef = rect;
            }
            rect.children.AddRange(old.children);
            old.children.Clear();
            rect.localRotation = old.localRotation;
            rect.localScale = old.localScale;
            rect.localPosition = old.localPosition;
            components[components.IndexOf(old)] = rect;
            transformRef = rect;
            old.destroyed = true;
            Engine.Register(rect);
            Engine.Wake(rect);
            return rect;
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        // Calls the method (any access level, with or without the one argument) on every component; nothing on
        // an inactive object, as in Unity.
        public void SendMessage(string methodName, object value)
        {
            if (!isAsset && activeInHierarchy)
            {
                SendMessageToComponents(methodName, value);
            }
        }

        // For the engine's own senders (trigger messages): every component, disabled ones too.
        internal void SendMessageToComponents(string name, object arg)
        {
            foreach (Component c in components.ToArray())
            {
                if (!c.destroyed)
                {
                    Engine.Send(c, name, -1, arg);
                }
            }
        }

        // By name, or by path ("a/b", "/root/child"); active scene objects only.
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            bool absolute = name.StartsWith("/");
            foreach (GameObject g in Engine.objects)
            {
                if (IsFindable(g) && Matches(g.transformRef, parts, parts.Length - 1, absolute))
                {
                    return g;
                }
            }
            return null;
        }

        private static bool Matches(Transform t, string[] parts, int i, bool absolute)
        {
            for (; i >= 0 && parts[i].Length > 0; i--)
            {
                if (t == null || t.owner.name != parts[i])
                {
                    return false;
                }
                t = t.parentRef;
            }
            return !absolute || t == null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject g in Engine.objects)
            {
                if (IsFindable(g) && g.tagValue == tag)
                {
                    return g;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject g in Engine.objects)
            {
                if (IsFindable(g) && g.tagValue == tag)
                {
                    found.Add(g);
                }
            }
            return found.ToArray();
        }

        internal static bool IsFindable(GameObject g)
        {
            return !g.destroyed && !g.isAsset && g.activeInHierarchy;
        }
    }
}
