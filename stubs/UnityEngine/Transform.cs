// Stand-in for Unity's Transform and RectTransform (UnityEngine): the hierarchy, local pose (position,
// rotation, scale) and the world pose composed from the parent chain; RectTransform's anchored layout fields
// with Unity's formulas (its localPosition x/y is derived from anchoredPosition and the parent's rect).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 localPositionValue;
        internal Quaternion localRotationValue = Quaternion.identity;
        internal Vector3 localScaleValue = Vector3.one;
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return GetLocalPosition(); }
            set { SetLocalPosition(value); }
        }

        public Quaternion localRotation
        {
            get { return localRotationValue; }
            set { localRotationValue = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Vector3 position
        {
            get { return parentRef == null ? localPosition : parentRef.LocalToWorld(localPosition); }
            set { localPosition = parentRef == null ? value : parentRef.WorldToLocal(value); }
        }

        public Quaternion rotation
        {
            get { return parentRef == null ? localRotationValue : parentRef.rotation * localRotationValue; }
            set { localRotationValue = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 up => rotation * Vector3.up;

        // Setting it keeps the world pose (Unity's SetParent(p, true)).
        public Transform parent
        {
            get { return parentRef; }
            set { SetParent(value, true); }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        // With worldPositionStays the world position, rotation and scale are kept, else the local ones.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            for (Transform t = parent; t != null; t = t.parentRef)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("SetParent: '" + name + "' cannot be its own ancestor.");
                    return;
                }
            }
            if (ReferenceEquals(parent, parentRef))
            {
                return;
            }
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = LossyScale();
            parentRef?.children.Remove(this);
            parentRef = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                rotation = worldRotation;
                position = worldPosition;
                Vector3 parentScale = parent == null ? Vector3.one : parent.LossyScale();
                localScaleValue = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            Engine.HierarchyChanged(gameObject, wasActive);
        }

        // A direct child by name, or a path of names ("a/b"); inactive children too.
        public Transform Find(string name)
        {
            return FindPath(this, name.Split('/'), 0);
        }

        // Unity 5's older name for Find.
        public Transform FindChild(string name)
        {
            return Find(name);
        }

        private static Transform FindPath(Transform t, string[] parts, int i)
        {
            if (i == parts.Length)
            {
                return t;
            }
            if (parts[i].Length == 0)
            {
                return FindPath(t, parts, i + 1);
            }
            foreach (Transform child in t.children)
            {
                if (child.owner.name == parts[i])
                {
                    Transform found = FindPath(child, parts, i + 1);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        // Euler degrees in local (self) space.
        public void Rotate(Vector3 eulers)
        {
            localRotationValue = localRotationValue * Quaternion.Euler(eulers);
        }

        // In local (self) space: along the object's axes, not scaled.
        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }

        internal virtual Vector3 GetLocalPosition()
        {
            return localPositionValue;
        }

        internal virtual void SetLocalPosition(Vector3 value)
        {
            localPositionValue = value;
        }

        // Instantiate: the local pose (and a RectTransform's layout fields).
        internal virtual void CopyFrom(Transform source)
        {
            localPositionValue = source.localPositionValue;
            localRotationValue = source.localRotationValue;
            localScaleValue = source.localScaleValue;
        }

        // This transform's local point to world space: scale, rotate, translate, then the parent's.
        internal Vector3 LocalToWorld(Vector3 point)
        {
            Vector3 p = localRotationValue * Vector3.Scale(localScaleValue, point) + localPosition;
            return parentRef == null ? p : parentRef.LocalToWorld(p);
        }

        internal Vector3 WorldToLocal(Vector3 point)
        {
            Vector3 p = parentRef == null ? point : parentRef.WorldToLocal(point);
            p = Quaternion.Inverse(localRotationValue) * (p - localPosition);
            return new Vector3(Divide(p.x, localScaleValue.x), Divide(p.y, localScaleValue.y), Divide(p.z, localScaleValue.z));
        }

        internal Vector3 LossyScale()
        {
            Vector3 scale = localScaleValue;
            return parentRef == null ? scale : Vector3.Scale(parentRef.LossyScale(), scale);
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        // The pivot's position relative to the anchor reference point.
        public Vector2 anchoredPosition { get; set; }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        // The lower left corner relative to the lower left anchor.
        public Vector2 offsetMin
        {
            get
            {
                return anchoredPosition - Mul(sizeDelta, pivot);
            }
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Mul(offset, Vector2.one - pivot);
            }
        }

        // The upper right corner relative to the upper right anchor.
        public Vector2 offsetMax
        {
            get
            {
                return anchoredPosition + Mul(sizeDelta, Vector2.one - pivot);
            }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Mul(offset, pivot);
            }
        }

        // The rect's size: sizeDelta plus the anchors' share of the parent's size (a root's parent size is zero).
        internal Vector2 Size()
        {
            return sizeDelta + Mul(anchorMax - anchorMin, ParentSize());
        }

        private Vector2 ParentSize()
        {
            return parentRef is RectTransform p ? p.Size() : Vector2.zero;
        }

        // In the parent's local space: the point between the anchors weighted by the pivot.
        private Vector2 AnchorReference()
        {
            if (!(parentRef is RectTransform p))
            {
                return Vector2.zero;
            }
            Vector2 size = p.Size();
            Vector2 weights = new Vector2(anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x, anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y);
            return Mul(size, weights) - Mul(size, p.pivot);
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 p = AnchorReference() + anchoredPosition;
            return new Vector3(p.x, p.y, localPositionValue.z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            anchoredPosition = new Vector2(value.x, value.y) - AnchorReference();
            localPositionValue = new Vector3(0f, 0f, value.z);
        }

        internal override void CopyFrom(Transform source)
        {
            base.CopyFrom(source);
            if (source is RectTransform r)
            {
                anchoredPosition = r.anchoredPosition;
                sizeDelta = r.sizeDelta;
                anchorMin = r.anchorMin;
                anchorMax = r.anchorMax;
                pivot = r.pivot;
            }
        }

        private static Vector2 Mul(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x * b.x, a.y * b.y);
        }
    }
}
