// Stand-in for Unity's 2D physics (UnityEngine): Physics2D, Rigidbody2D, Collider2D, CircleCollider2D, BoxCollider2D.
// No forces, gravity or collisions: bodies move by their velocity each fixed step, and trigger overlaps send
// OnTriggerEnter2D / OnTriggerStay2D.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        // Trigger pairs overlapping after the previous step, keyed by the two colliders' ids.
        private static HashSet<long> overlapping = new HashSet<long>();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            Shape circle = Shape.Circle(point, radius);
            List<Collider2D> hits = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (IsLive(c) && Shape.Overlap(circle, c.GetShape()))
                {
                    hits.Add(c);
                }
            }
            return hits.ToArray();
        }

        public static void Reset()
        {
            overlapping = new HashSet<long>();
        }

        // Called by the engine after each FixedUpdate.
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (body != null && ActiveInHierarchy(body.gameObject))
                {
                    body.Step(dt);
                }
            }

            List<Collider2D> live = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (IsLive(c))
                {
                    live.Add(c);
                }
            }

            // Find the overlapping trigger pairs first, then send, since handlers may change things.
            HashSet<long> now = new HashSet<long>();
            List<(Collider2D, Collider2D, string)> messages = new List<(Collider2D, Collider2D, string)>();
            Shape[] shapes = new Shape[live.Count];
            Rigidbody2D[] bodies = new Rigidbody2D[live.Count];
            for (int i = 0; i < live.Count; i++)
            {
                shapes[i] = live[i].GetShape();
                bodies[i] = live[i].attachedRigidbody;
            }
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger)
                    {
                        continue;
                    }
                    if (bodies[i] == null && bodies[j] == null)
                    {
                        continue;
                    }
                    // Colliders of the same body or object never touch each other.
                    if ((bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])) || ReferenceEquals(a.gameObject, b.gameObject))
                    {
                        continue;
                    }
                    if (!Shape.Overlap(shapes[i], shapes[j]))
                    {
                        continue;
                    }
                    long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                    now.Add(key);
                    string message = overlapping.Contains(key) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    messages.Add((a, b, message));
                }
            }
            // A pair that stops overlapping just drops out of the set, so no OnTriggerExit2D is
            // sent here, unlike Unity.
            overlapping = now;

            foreach ((Collider2D a, Collider2D b, string message) in messages)
            {
                Send(a, b, message);
                Send(b, a, message);
            }
        }

        // Like Unity: to the collider's object, and to its rigidbody's object when that is another one.
        private static void Send(Collider2D self, Collider2D other, string message)
        {
            if (self == null || other == null)
            {
                return;
            }
            GameObject target = self.gameObject;
            target.SendMessageToComponents(message, other);
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && !ReferenceEquals(body.gameObject, target))
            {
                body.gameObject.SendMessageToComponents(message, other);
            }
        }

        private static bool IsLive(Collider2D c)
        {
            return c != null && c.isActiveAndEnabled;
        }

        internal static bool ActiveInHierarchy(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeSelf)
                {
                    return false;
                }
            }
            return true;
        }

        internal static Vector2 LossyScale(Transform transform)
        {
            Vector2 scale = Vector2.one;
            for (Transform t = transform; t != null; t = t.parent)
            {
                scale.x *= t.localScale.x;
                scale.y *= t.localScale.y;
            }
            return new Vector2(Math.Abs(scale.x), Math.Abs(scale.y));
        }
    }

    // A circle, or a box rotated by angle (radians) about its center.
    internal struct Shape
    {
        public bool isCircle;
        public Vector2 center;
        public float radius;
        public Vector2 half;
        public float angle;

        public static Shape Circle(Vector2 center, float radius)
        {
            return new Shape { isCircle = true, center = center, radius = radius };
        }

        public static Shape Box(Vector2 center, Vector2 half, float angle)
        {
            return new Shape { isCircle = false, center = center, half = half, angle = angle };
        }

        public static bool Overlap(Shape a, Shape b)
        {
            if (a.isCircle && b.isCircle)
            {
                float r = a.radius + b.radius;
                return (a.center - b.center).sqrMagnitude < r * r;
            }
            if (a.isCircle)
            {
                return CircleBox(a, b);
            }
            if (b.isCircle)
            {
                return CircleBox(b, a);
            }
            return BoxBox(a, b);
        }

        private static bool CircleBox(Shape c, Shape box)
        {
            Vector2 local = Rotate(c.center - box.center, -box.angle);
            Vector2 nearest = new Vector2(Mathf.Clamp(local.x, -box.half.x, box.half.x), Mathf.Clamp(local.y, -box.half.y, box.half.y));
            return (local - nearest).sqrMagnitude < c.radius * c.radius;
        }

        // Separating axis test on the four edge normals.
        private static bool BoxBox(Shape a, Shape b)
        {
            Vector2[] axes =
            {
                Rotate(Vector2.right, a.angle), Rotate(Vector2.up, a.angle),
                Rotate(Vector2.right, b.angle), Rotate(Vector2.up, b.angle)
            };
            Vector2 d = b.center - a.center;
            foreach (Vector2 axis in axes)
            {
                float ra = Extent(a, axis);
                float rb = Extent(b, axis);
                if (Math.Abs(Vector2.Dot(d, axis)) >= ra + rb)
                {
                    return false;
                }
            }
            return true;
        }

        private static float Extent(Shape box, Vector2 axis)
        {
            Vector2 ux = Rotate(Vector2.right, box.angle), uy = Rotate(Vector2.up, box.angle);
            return box.half.x * Math.Abs(Vector2.Dot(ux, axis)) + box.half.y * Math.Abs(Vector2.Dot(uy, axis));
        }

        private static Vector2 Rotate(Vector2 v, float angle)
        {
            float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
            return new Vector2(v.x * c - v.y * s, v.x * s + v.y * c);
        }
    }

    public class Rigidbody2D : Component
    {
        private Vector2 velocityValue;
        private bool hasMoveTarget;
        private Vector2 moveTarget;

        public Vector2 velocity
        {
            get { return velocityValue; }
            set { velocityValue = value; }
        }

        // The body's position is its transform's (x, y); setting it moves the transform at once.
        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        // Degrees about Z.
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
        }

        // Takes effect at the next physics step.
        public void MovePosition(Vector2 target)
        {
            hasMoveTarget = true;
            moveTarget = target;
        }

        /// <summary>
        /// A body moves only by MovePosition or its velocity: there is no gravity, drag, mass or
        /// collision response, whereas a dynamic body in Unity falls under gravity and is pushed
        /// out of non-trigger colliders.
        /// </summary>
        internal void Step(float dt)
        {
            if (hasMoveTarget)
            {
                hasMoveTarget = false;
                position = moveTarget;
            }
            else if (velocityValue.x != 0f || velocityValue.y != 0f)
            {
                position = position + velocityValue * dt;
            }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        private static int nextId;
        internal readonly int id = ++nextId;

        // Public fields (Unity's are serialized properties) so Instantiate copies them.
        public bool isTrigger;

        // The Rigidbody2D on this object or the nearest parent.
        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        internal abstract Shape GetShape();
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        // The radius in world units: scaled by the larger axis of the lossy scale, as Unity does.
        internal override Shape GetShape()
        {
            Vector2 scale = Physics2D.LossyScale(transform);
            return Shape.Circle(transform.position, radius * Math.Max(scale.x, scale.y));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Shape GetShape()
        {
            Vector2 scale = Physics2D.LossyScale(transform);
            Vector2 half = new Vector2(size.x * scale.x * 0.5f, size.y * scale.y * 0.5f);
            return Shape.Box(transform.position, half, transform.eulerAngles.z * Mathf.Deg2Rad);
        }
    }
}
