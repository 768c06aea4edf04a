// A plain stand-in for the Unity engine: box colliders, rigidbodies, checks, rays and trigger/collision messages.
// No forces and no push-out.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 min, max;

        public bool Intersects(Bounds b) => min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public virtual Bounds bounds => new Bounds { min = transform.position, max = transform.position };

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;

        // The axis-aligned bounds of the box's world corners
        public override Bounds bounds => Physics.Box(p => transform.TransformPoint(center + p), size / 2);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() => touching.Clear();

        internal static Bounds Box(Func<Vector3, Vector3> toWorld, Vector3 half)
        {
            var b = new Bounds { min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue };
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                Vector3 p = toWorld(corner);
                b.min = new Vector3(Math.Min(b.min.x, p.x), Math.Min(b.min.y, p.y), Math.Min(b.min.z, p.z));
                b.max = new Vector3(Math.Max(b.max.x, p.x), Math.Max(b.max.y, p.y), Math.Max(b.max.z, p.z));
            }
            return b;
        }

        static IEnumerable<Collider> Colliders(int layerMask)
            => Engine.Find(typeof(Collider), false).Cast<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);

        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            Bounds box = Box(p => center + orientation * p, halfExtents);
            // The oriented box is widened to its axis-aligned bounds, and colliders are too, so
            // rotated boxes can report overlaps that Unity would not.
            return Colliders(layerMask).Any(c => c.bounds.Intersects(box));
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            float nearest = maxDistance;
            bool found = false;
            foreach (Collider c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                // Starting at 0 means a ray whose origin is inside a box hits it at distance 0,
                // unlike Unity, which does not report colliders containing the origin.
                float enter = 0, exit = maxDistance;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = Axis(ray.origin, axis), d = Axis(ray.direction, axis), lo = Axis(b.min, axis), hi = Axis(b.max, axis);
                    if (Math.Abs(d) < 1e-9f)
                    {
                        miss = o < lo || o > hi;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                    miss = enter > exit;
                }
                if (!miss && enter <= nearest)
                {
                    nearest = enter;
                    found = true;
                    hit = new RaycastHit { point = ray.GetPoint(enter), collider = c, distance = enter };
                }
            }
            return found;
        }

        static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        // One fixed step: rigidbodies move, then overlaps send OnTriggerStay and OnCollisionEnter
        internal static void Step()
        {
            foreach (Rigidbody body in Engine.Find(typeof(Rigidbody), false).Cast<Rigidbody>().ToList())
            {
                body.transform.position += body.velocity * Time.fixedDeltaTime;
            }
            var all = Colliders(~0).Select(c => (collider: c, bounds: c.bounds, body: c.attachedRigidbody != null)).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                if (!all[i].body) continue;
                for (int j = 0; j < all.Count; j++)
                {
                    if (j == i || (all[j].body && j < i) || !all[i].bounds.Intersects(all[j].bounds)) continue;
                    Collider a = all[i].collider, b = all[j].collider;
                    // Trigger overlaps send only OnTriggerStay, with no OnTriggerEnter or
                    // OnTriggerExit, and ending contacts send no OnCollisionExit, unlike Unity.
                    if (a.isTrigger || b.isTrigger)
                    {
                        Engine.SendToObject(a.gameObject, "OnTriggerStay", b);
                        Engine.SendToObject(b.gameObject, "OnTriggerStay", a);
                    }
                    else
                    {
                        now.Add((a, b));
                        if (touching.Contains((a, b))) continue;
                        Engine.SendToObject(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
                        Engine.SendToObject(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
                    }
                }
            }
            touching = now;
        }
    }
}
