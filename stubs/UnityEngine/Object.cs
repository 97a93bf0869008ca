// Stand-in for Unity's Object (UnityEngine): Unity's null semantics (a destroyed object equals null), name,
// Instantiate (copies serialized fields as Unity's serializer does), Destroy, DontDestroyOnLoad, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        // A component's name is its GameObject's.
        public string name
        {
            get
            {
                return this is Component c && c.owner != null ? c.owner.name : objectName;
            }
            set
            {
                if (this is Component c && c.owner != null)
                {
                    c.owner.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null);
            bool bNull = ReferenceEquals(b, null);
            if (aNull && bNull)
            {
                return true;
            }
            if (bNull)
            {
                return a.destroyed;
            }
            if (aNull)
            {
                return b.destroyed;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return (other == null || other is Object) && this == (Object)other;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // Copies a GameObject (or a component's GameObject, returning the copy's component) with its hierarchy;
        // the copy is a root at that world pose, named "...(Clone)". An active copy of a live object gets Awake and
        // OnEnable at once.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Any other Object, such as a ScriptableObject, throws here, whereas Unity's
                // Instantiate copies those too.
                throw new NotSupportedException("Instantiate: only GameObjects and components can be copied.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Serializer.CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localRotation = rotation;
            copy.transform.localPosition = position;
            Engine.HierarchyChanged(copy, false);
            return original is GameObject ? copy : map[original];
        }

        // At the end of the frame (or t seconds of game time later): OnDisable, OnDestroy, then it equals null.
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!ReferenceEquals(obj, null))
            {
                Engine.ScheduleDestroy(obj, t);
            }
        }

        // The root object stays when another scene loads (marking a child keeps nothing, as in Unity).
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (g != null)
            {
                g.keepOnLoad = true;
            }
        }

        // Active scene objects only (a disabled component of an active object counts), in creation order.
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in Live(typeof(T)))
            {
                return (T)o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in Live(typeof(T)))
            {
                found.Add((T)o);
            }
            return found.ToArray();
        }

        private static IEnumerable<Object> Live(Type type)
        {
            // Asking for Object itself yields only GameObjects here, whereas Unity's
            // FindObjectsOfType<Object> also returns components and other loaded objects.
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                for (int i = 0; i < Engine.objects.Count; i++)
                {
                    if (GameObject.IsFindable(Engine.objects[i]))
                    {
                        yield return Engine.objects[i];
                    }
                }
                yield break;
            }
            for (int i = 0; i < Engine.components.Count; i++)
            {
                Component c = Engine.components[i];
                if (type.IsInstanceOfType(c) && !c.destroyed && GameObject.IsFindable(c.gameObject))
                {
                    yield return c;
                }
            }
        }
    }

    // Unity's serialization rules, for Instantiate and AddComponent. A field is serialized when it is public or
    // [SerializeField], not static, readonly or [NonSerialized], and of a serializable type: primitive, enum,
    // string, UnityEngine.Object, an engine struct (Vector3, Color...), a [Serializable] class or struct of the
    // game or the stand-ins, or an array / List<T> of those.
    internal static class Serializer
    {
        /// <summary>
        /// Nesting deeper than 7 levels is cut off here, keeping value types as they are and
        /// leaving classes null, whereas Unity's serializer stops at 10 levels.
        /// </summary>
        private const int MaxDepth = 7;
        private static readonly Assembly engine = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        // Builds the copy of the hierarchy (inactive while it is built), then copies the fields with references
        // into the hierarchy pointing at the copies. Components are made with their constructor, so fields that
        // are not serialized keep their initializers.
        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            List<(GameObject, bool)> active = new List<(GameObject, bool)>();
            GameObject root = CreateCopy(source, null, map, pairs, active);
            foreach ((Component from, Component to) in pairs)
            {
                CopyFields(from, to, map, 0);
                if (from is Behaviour b)
                {
                    ((Behaviour)to).enabledFlag = b.enabledFlag;
                }
            }
            foreach ((GameObject g, bool flag) in active)
            {
                g.activeFlag = flag;
            }
            return root;
        }

        private static GameObject CreateCopy(GameObject source, Transform parent, Dictionary<Object, Object> map,
            List<(Component, Component)> pairs, List<(GameObject, bool)> active)
        {
            GameObject copy = new GameObject(source.name);
            copy.activeFlag = false;
            active.Add((copy, source.activeFlag));
            copy.tag = source.tag;
            if (source.transform is RectTransform)
            {
                copy.UseRectTransform();
            }
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null)
            {
                copy.transform.parentRef = parent;
                parent.children.Add(copy.transform);
            }
            copy.transform.CopyFrom(source.transform);
            foreach (Component c in source.components.ToArray())
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component made = (Component)Create(c.GetType());
                copy.Attach(made);
                map[c] = made;
                pairs.Add((c, made));
            }
            foreach (Transform child in source.transform.children.ToArray())
            {
                if (!child.owner.destroyed)
                {
                    CreateCopy(child.owner, copy.transform, map, pairs, active);
                }
            }
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                f.SetValue(to, Copy(f.GetValue(from), map, depth));
            }
        }

        private static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string)
            {
                return value;
            }
            if (value is Array array)
            {
                Array result = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(Copy(array.GetValue(i), map, depth), i);
                }
                return result;
            }
            if (IsList(t))
            {
                IList result = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    result.Add(Copy(item, map, depth));
                }
                return result;
            }
            if (t.IsValueType && t.Assembly == engine)
            {
                return value;
            }
            if (depth >= MaxDepth)
            {
                return t.IsValueType ? value : null;
            }
            // The copy takes the value's runtime type, so an instance of a subclass stays that
            // subclass here, whereas Unity serializes a plain [Serializable] field by its declared
            // type and so drops the subclass's own fields.
            object made = Create(t);
            CopyFields(value, made, map, depth + 1);
            return made;
        }

        // Fields left null get Unity's defaults: "" for strings, empty arrays and lists, new instances of
        // [Serializable] classes (whose fields get the same treatment).
        internal static void ApplyDefaults(object target)
        {
            ApplyDefaults(target, 0);
        }

        private static void ApplyDefaults(object target, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                Type t = f.FieldType;
                object value = f.GetValue(target);
                if (value == null)
                {
                    if (t == typeof(string))
                    {
                        f.SetValue(target, "");
                    }
                    else if (t.IsArray)
                    {
                        f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                    }
                    else if (IsList(t))
                    {
                        f.SetValue(target, Activator.CreateInstance(t));
                    }
                    else if (IsDataClass(t) && depth < MaxDepth)
                    {
                        value = Create(t);
                        f.SetValue(target, value);
                        ApplyDefaults(value, depth + 1);
                    }
                }
                else if (IsDataClass(t) && depth < MaxDepth)
                {
                    ApplyDefaults(value, depth + 1);
                }
                else if (value is IList items && IsDataClass(t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : typeof(object))
                    && depth < MaxDepth)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i] != null && IsDataClass(items[i].GetType()))
                        {
                            ApplyDefaults(items[i], depth + 1);
                        }
                    }
                }
            }
        }

        // The serialized fields of a type and its bases, below the engine's core classes.
        private static FieldInfo[] Fields(Type type)
        {
            if (fields.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && !IsCore(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        && IsSerializable(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            FieldInfo[] result = list.ToArray();
            fields[type] = result;
            return result;
        }

        private static bool IsCore(Type t)
        {
            return t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component)
                || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform);
        }

        private static bool IsSerializable(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            }
            if (IsList(t))
            {
                return IsElement(t.GetGenericArguments()[0]);
            }
            return IsElement(t);
        }

        private static bool IsElement(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsValueType && t.Assembly == engine)
            {
                return true;
            }
            return IsDataClass(t) || (t.IsValueType && IsUserSerializable(t));
        }

        // A [Serializable] class of the game or the stand-ins (not a system type, delegate or UnityEngine.Object).
        private static bool IsDataClass(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && IsUserSerializable(t);
        }

        private static bool IsUserSerializable(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType
                && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
                && !(t.Namespace ?? "").StartsWith("System");
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static object Create(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
            return Activator.CreateInstance(t, true);
        }
    }
}
