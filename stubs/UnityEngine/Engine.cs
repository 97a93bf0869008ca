// Stand-in for Unity's player loop (UnityEngine): the host API (scenes, resources, prefabs, frames) and the
// engine's bookkeeping: the live objects, messages found by reflection, activation, destruction, scene loads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // One frame is this much real time, run as fast as possible.
        internal const float FrameDuration = 1f / 60f;

        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();

        // Live objects (scene objects and assets) in creation order; destroyed ones are dropped at the frame's end.
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        // Components whose type has FixedUpdate, Update or LateUpdate.
        private static readonly List<Component> ticking = new List<Component>();
        // Awoken components that have not had Start yet.
        private static readonly List<Component> toStart = new List<Component>();
        private static readonly List<(Object obj, double due)> toDestroy = new List<(Object obj, double due)>();

        // While a scene is built: the components created, whose Awake/OnEnable wait for the end of the build.
        private static List<Component> building;
        private static int prefabDepth;
        private static bool sceneLoaded;
        private static string pendingScene;
        private static AsyncOperation pendingOperation;
        private static int pendingFrames;

        // Raised at the end of Reset, for other assemblies' static state (DOTween...).
        public static event Action OnReset;

        // Raised (after the message is written to standard error) for every exception thrown by a message or a
        // coroutine; as in Unity the frame goes on. A handler may rethrow to stop the run.
        public static event Action<Exception> OnException;

        public static bool QuitRequested { get; internal set; }

        public static string ActiveSceneName { get; private set; } = "";

        public static string PersistentDataPath { get; set; } = DefaultDataPath();

        internal static bool InPrefabScope => prefabDepth > 0;

        internal static bool IsLoading => pendingScene != null;

        // Leaves the engine as a fresh process would find it. Objects still referenced compare equal to null.
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
            }
            foreach (Component c in components)
            {
                c.destroyed = true;
            }
            objects.Clear();
            components.Clear();
            ticking.Clear();
            toStart.Clear();
            toDestroy.Clear();
            scenes.Clear();
            resources.Clear();
            Coroutines.Reset();
            building = null;
            prefabDepth = 0;
            sceneLoaded = false;
            pendingScene = null;
            pendingOperation = null;
            QuitRequested = false;
            ActiveSceneName = "";
            PersistentDataPath = DefaultDataPath();
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
            PlayerPrefs.Reset();
            Screen.Reset();
            OnReset?.Invoke();
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void RegisterResource(string path, Object asset)
        {
            resources[path] = asset;
        }

        // GameObjects created inside the scope are assets (prefabs): no messages, not found by Find*, kept across
        // scene loads; SetActive only sets their flag.
        public static IDisposable Prefabs()
        {
            prefabDepth++;
            return new PrefabScope();
        }

        // Loads a scene at once (the host starts with it); scripts' loads happen at the end of a frame.
        public static void LoadScene(string name)
        {
            pendingScene = null;
            pendingOperation = null;
            DoLoad(name);
        }

        // Host: sends OnApplicationPause(paused) to every active and enabled behaviour (the app goes to the
        // background and back).
        public static void SetApplicationPaused(bool paused)
        {
            foreach (Component c in components.ToArray())
            {
                if (c.live && c is Behaviour)
                {
                    Send(c, "OnApplicationPause", 1, paused);
                }
            }
        }

        // Runs frames for that many seconds of real time (60 a second), stopping early once Application.Quit was called.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameDuration - 1e-4);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Step();
            }
        }

        // One frame, in Unity's order.
        public static void Step()
        {
            Time.BeginFrame();
            foreach (Component c in toStart.ToArray())
            {
                if (c.live && !c.started)
                {
                    RunStart(c);
                }
            }
            while (Time.BeginFixedStep())
            {
                Tick("FixedUpdate", true);
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            Time.EndFixedSteps();
            Coroutines.RunFrame();
            Tick("Update", true);
            Tick("LateUpdate", false);
            Coroutines.RunEndOfFrame();
            ProcessDestroys();
            ProcessPendingLoad();
            Input.EndFrame();
            Compact();
        }

        private static int tickPass;

        // Calls the message on every live component that has it; Start comes first for a component not started
        // (LateUpdate skips those: they get Start and Update next frame).
        private static void Tick(string message, bool startFirst)
        {
            tickPass++;
            foreach (Component c in ticking.ToArray())
            {
                // One that became live during this pass waits for the next one, as in Unity.
                if (!c.live || c.livePass == tickPass || FindMessage(c.GetType(), message, 0) == null)
                {
                    continue;
                }
                if (!c.started)
                {
                    if (!startFirst)
                    {
                        continue;
                    }
                    RunStart(c);
                    if (!c.live)
                    {
                        continue;
                    }
                }
                Send(c, message);
            }
        }

        private static void RunStart(Component c)
        {
            c.started = true;
            Send(c, "Start");
        }

        // ---- Objects and activation ----

        internal static void Register(GameObject g)
        {
            g.isAsset = InPrefabScope;
            objects.Add(g);
        }

        internal static void Register(Component c)
        {
            components.Add(c);
            Type t = c.GetType();
            if (FindMessage(t, "FixedUpdate", 0) != null || FindMessage(t, "Update", 0) != null || FindMessage(t, "LateUpdate", 0) != null)
            {
                ticking.Add(c);
            }
            if (building != null && !c.gameObject.isAsset)
            {
                c.deferred = true;
                building.Add(c);
            }
        }

        // Awake (once) and OnEnable for a component whose object is active, unless it is an asset or waits for
        // the end of a scene build.
        internal static void Wake(Component c)
        {
            GameObject g = c.gameObject;
            if (c.destroyed || c.deferred || g.isAsset || !g.activeInHierarchy)
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Serializer.ApplyDefaults(c);
                toStart.Add(c);
                Send(c, "Awake");
            }
            RefreshLive(c);
        }

        // Sends OnEnable or OnDisable when the component starts or stops being active and enabled.
        internal static void RefreshLive(Component c)
        {
            if (!c.awoken)
            {
                return;
            }
            GameObject g = c.gameObject;
            bool live = !c.destroyed && !c.destroying && !g.isAsset && g.activeInHierarchy && (!(c is Behaviour b) || b.enabledFlag);
            if (live == c.live)
            {
                return;
            }
            c.live = live;
            c.livePass = tickPass;
            Send(c, live ? "OnEnable" : "OnDisable");
        }

        // After SetActive or SetParent: messages for the hierarchy under g if its activeInHierarchy changed.
        internal static void HierarchyChanged(GameObject g, bool wasActive)
        {
            bool active = g.activeInHierarchy;
            if (active == wasActive)
            {
                return;
            }
            if (active)
            {
                Activate(g);
            }
            else
            {
                Deactivate(g);
            }
        }

        private static void Activate(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (!g.activeInHierarchy)
                {
                    return;
                }
                Wake(c);
            }
            foreach (Transform child in g.transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        // OnDisable, and coroutines stop, as in Unity when an object is deactivated.
        private static void Deactivate(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                RefreshLive(c);
                if (c is MonoBehaviour mb)
                {
                    Coroutines.StopAll(mb, null);
                }
            }
            foreach (Transform child in g.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        // ---- Destruction ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            toDestroy.Add((obj, Time.FrameTime + Math.Max(0f, delay)));
        }

        private static void ProcessDestroys()
        {
            if (toDestroy.Count == 0)
            {
                return;
            }
            List<Object> due = new List<Object>();
            for (int i = toDestroy.Count - 1; i >= 0; i--)
            {
                if (toDestroy[i].due <= Time.FrameTime + 1e-6)
                {
                    due.Insert(0, toDestroy[i].obj);
                    toDestroy.RemoveAt(i);
                }
            }
            foreach (Object obj in due)
            {
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject g)
            {
                DestroyGameObject(g);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
            }
            else if (!ReferenceEquals(obj, null))
            {
                obj.destroyed = true;
            }
        }

        // OnDisable then OnDestroy for the whole hierarchy; the object leaves its parent.
        private static void DestroyGameObject(GameObject root)
        {
            if (root.destroyed || root.destroying)
            {
                return;
            }
            List<GameObject> all = new List<GameObject>();
            Collect(root, all);
            foreach (GameObject g in all)
            {
                g.destroying = true;
                foreach (Component c in g.components)
                {
                    c.destroying = true;
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToArray())
                {
                    RefreshLive(c);
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        Coroutines.StopAll(mb, null);
                    }
                    if (c.awoken)
                    {
                        Send(c, "OnDestroy");
                    }
                    c.destroyed = true;
                }
                g.destroyed = true;
            }
            Transform t = root.transform;
            if (t.parentRef != null)
            {
                t.parentRef.children.Remove(t);
                t.parentRef = null;
            }
        }

        private static void Collect(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (Transform child in g.transform.children)
            {
                Collect(child.gameObject, all);
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed || c.destroying)
            {
                return;
            }
            if (c is Transform)
            {
                Debug.LogError("Destroying the Transform of '" + c.name + "' is not allowed; destroy the GameObject.");
                return;
            }
            c.destroying = true;
            RefreshLive(c);
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb, null);
            }
            if (c.awoken)
            {
                Send(c, "OnDestroy");
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        private static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
            ticking.RemoveAll(c => c.destroyed);
            toStart.RemoveAll(c => c.destroyed || c.started);
        }

        // ---- Scenes ----

        internal static void RequestLoad(string name, AsyncOperation operation)
        {
            CheckScene(name);
            pendingScene = name;
            pendingOperation = operation;
            pendingFrames = operation == null ? 0 : 2;
        }

        private static Action CheckScene(string name)
        {
            if (name == null || !scenes.TryGetValue(name, out Action build))
            {
                throw new ArgumentException("Scene '" + name + "' is not registered (Engine.RegisterScene). Registered: "
                    + string.Join(", ", scenes.Keys));
            }
            return build;
        }

        // An async load reports progress for a few frames, then the scene switches and the operation is done.
        private static void ProcessPendingLoad()
        {
            if (pendingScene == null)
            {
                return;
            }
            if (pendingFrames > 0)
            {
                pendingFrames--;
                pendingOperation.progress = 0.9f * (2 - pendingFrames) / 2f;
                return;
            }
            string name = pendingScene;
            AsyncOperation operation = pendingOperation;
            pendingScene = null;
            pendingOperation = null;
            DoLoad(name);
            if (operation != null)
            {
                operation.progress = 1f;
                operation.isDone = true;
            }
        }

        // Destroys the root scene objects not kept by DontDestroyOnLoad, builds the scene, then Awake/OnEnable in
        // creation order, then OnLevelWasLoaded (not for the first scene, as in Unity).
        private static void DoLoad(string name)
        {
            Action build = CheckScene(name);
            foreach (GameObject g in objects.ToArray())
            {
                if (!g.destroyed && !g.isAsset && !g.keepOnLoad && g.transform.parentRef == null)
                {
                    DestroyGameObject(g);
                }
            }
            Compact();
            ActiveSceneName = name;
            List<Component> created = new List<Component>();
            building = created;
            try
            {
                build();
            }
            finally
            {
                building = null;
            }
            foreach (Component c in created)
            {
                c.deferred = false;
            }
            foreach (Component c in created)
            {
                Wake(c);
            }
            if (sceneLoaded)
            {
                foreach (Component c in components.ToArray())
                {
                    if (c.live && c is Behaviour)
                    {
                        Send(c, "OnLevelWasLoaded", 0, null);
                    }
                }
            }
            sceneLoaded = true;
        }

        // ---- Messages ----

        private sealed class Message
        {
            public MethodInfo method;
            public int parameters;
        }

        private static readonly Dictionary<(Type, string, int), Message> messages = new Dictionary<(Type, string, int), Message>();

        // The most derived method of that name (any access level) taking that many parameters (-1: none or one).
        private static Message FindMessage(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (messages.TryGetValue(key, out Message found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    int count = m.GetParameters().Length;
                    if (m.Name == name && !m.IsAbstract && !m.IsGenericMethodDefinition && (parameters < 0 ? count <= 1 : count == parameters))
                    {
                        found = new Message { method = m, parameters = count };
                        break;
                    }
                }
            }
            messages[key] = found;
            return found;
        }

        internal static MethodInfo FindMethod(Type type, string name, out int parameters)
        {
            Message m = FindMessage(type, name, -1);
            parameters = m == null ? 0 : m.parameters;
            return m?.method;
        }

        // A parameterless message.
        internal static void Send(Component c, string name)
        {
            Send(c, name, 0, null);
        }

        // parameters: 0 or 1 for that signature only, -1 for either (SendMessage).
        internal static void Send(Component c, string name, int parameters, object argument)
        {
            Message m = FindMessage(c.GetType(), name, parameters);
            if (m == null)
            {
                return;
            }
            try
            {
                m.method.Invoke(c, m.parameters == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException ?? e, c, c.GetType().Name + "." + name);
            }
            catch (ArgumentException e)
            {
                ReportException(e, c, c.GetType().Name + "." + name);
            }
        }

        internal static void ReportException(Exception e, Object context, string where)
        {
            Console.Error.WriteLine(e.GetType().FullName + " in " + where + " (" + context + "): " + e.Message);
            Console.Error.WriteLine(e.StackTrace);
            OnException?.Invoke(e);
        }

        private static string DefaultDataPath()
        {
            return Path.Combine(Path.GetTempPath(), "UnityStandIn", "persistentData");
        }

        private sealed class PrefabScope : IDisposable
        {
            private bool disposed;

            public void Dispose()
            {
                if (!disposed)
                {
                    disposed = true;
                    prefabDepth = Math.Max(0, prefabDepth - 1);
                }
            }
        }
    }
}
