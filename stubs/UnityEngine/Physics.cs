// Stand-in for the game engine's (Unity's) physics over box colliders: ray casts and trigger
// messages. The engine itself cannot be had here; these compute for real over the scene's boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        /// <summary>
        /// center can only be read in this stub, unlike Unity's BoxCollider, whose center can also
        /// be set.
        /// </summary>
        public Vector3 center { get; }
        public Vector3 size { get; set; } = Vector3.one;

        internal bool Usable
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return enabled && !destroyed && gameObject.activeInHierarchy && scale.x != 0 && scale.y != 0 && scale.z != 0
                    && size.x != 0 && size.y != 0 && size.z != 0;
            }
        }

        internal Vector3[] Corners()
        {
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
            {
                Vector3 local = center + Vector3.Scale(size / 2, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                corners[i] = transform.TransformPoint(local);
            }
            return corners;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public Transform transform => collider == null ? null : collider.transform;
    }

    /// <summary>Only a field type of the scripts; nothing reads it.</summary>
    public struct Ray { }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        /// <summary>Every layer but Ignore Raycast (2).</summary>
        public const int DefaultRaycastLayers = ~(1 << 2);

        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        /// <summary>
        /// Only box colliders take part in ray casts and trigger checks here, unlike Unity, which
        /// also tests spheres, capsules, meshes and its other collider types.
        /// </summary>
        static List<BoxCollider> Colliders() =>
            Engine.SceneObjects.SelectMany(g => g.components.OfType<BoxCollider>()).Where(c => c.Usable).ToList();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) =>
            Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);

        /// <summary>The nearest hit on an enabled collider of an active object, triggers included.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 unit = direction.normalized;
            float nearest = maxDistance;
            bool found = false;
            foreach (BoxCollider box in Colliders())
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
                Vector3 o = box.transform.InverseTransformPoint(origin);
                Vector3 d = box.transform.InverseTransformPoint(origin + unit) - o;
                Vector3 min = box.center - box.size / 2, max = box.center + box.size / 2;
                if (Slab(o.x, d.x, min.x, max.x, out float near1, out float far1)
                    && Slab(o.y, d.y, min.y, max.y, out float near2, out float far2)
                    && Slab(o.z, d.z, min.z, max.z, out float near3, out float far3))
                {
                    float enter = Math.Max(near1, Math.Max(near2, near3)), exit = Math.Min(far1, Math.Min(far2, far3));
                    // A ray that starts inside a box does not hit it, as in the engine.
                    if (enter <= exit && enter > 0 && enter < nearest)
                    {
                        nearest = enter;
                        found = true;
                        hitInfo = new RaycastHit { point = origin + unit * enter, collider = box };
                    }
                }
            }
            return found;
        }

        static bool Slab(float origin, float direction, float min, float max, out float near, out float far)
        {
            if (Math.Abs(direction) < 1e-9f)
            {
                near = float.NegativeInfinity;
                far = float.PositiveInfinity;
                return origin >= min && origin <= max;
            }
            float a = (min - origin) / direction, b = (max - origin) / direction;
            near = Math.Min(a, b);
            far = Math.Max(a, b);
            return true;
        }

        /// <summary>
        /// Pairs that start to overlap this frame, one of them a trigger and one of the two objects
        /// listening, get OnTriggerEnter on both objects' enabled behaviours.
        /// </summary>
        internal static void SendTriggers()
        {
            List<BoxCollider> colliders = Colliders();
            List<BoxCollider> listeners = colliders.Where(Listens).ToList();
            HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
            List<(BoxCollider, BoxCollider)> started = new List<(BoxCollider, BoxCollider)>();
            Dictionary<BoxCollider, Vector3[]> corners = new Dictionary<BoxCollider, Vector3[]>();
            Vector3[] CornersOf(BoxCollider c) => corners.TryGetValue(c, out Vector3[] found) ? found : corners[c] = c.Corners();
            foreach (BoxCollider listener in listeners)
            {
                foreach (BoxCollider other in colliders)
                {
                    // No Rigidbody is needed on either collider here, unlike Unity, which sends
                    // trigger messages only when one of the pair has a Rigidbody.
                    if (ReferenceEquals(other.gameObject, listener.gameObject) || !(listener.isTrigger || other.isTrigger)) continue;
                    if (now.Contains((other, listener)) || !Overlap(CornersOf(listener), CornersOf(other))) continue;
                    now.Add((listener, other));
                    if (!touching.Contains((listener, other)) && !touching.Contains((other, listener))) started.Add((listener, other));
                }
            }
            touching = now;
            // Only OnTriggerEnter is sent here; Unity also sends OnTriggerStay and OnTriggerExit,
            // which this stub never calls.
            foreach ((BoxCollider a, BoxCollider b) in started)
            {
                Enter(a, b);
                Enter(b, a);
            }
        }

        static float Axis(Vector3 p, int i) => i == 0 ? p.x : i == 1 ? p.y : p.z;

        static bool Listens(BoxCollider collider) =>
            collider.gameObject.components.OfType<MonoBehaviour>().Any(b => Engine.HasMethod(b, "OnTriggerEnter", 1));

        static void Enter(Collider self, Collider other)
        {
            if (self.destroyed || other.destroyed) return;
            foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                // Disabled behaviours are skipped here, unlike Unity, which sends trigger events
                // to disabled MonoBehaviours too.
                if (behaviour.enabled && !behaviour.destroyed) Engine.Call(behaviour, "OnTriggerEnter", other);
            }
        }

        /// <summary>Separating axes of two boxes; faces that only touch do not overlap.</summary>
        static bool Overlap(Vector3[] a, Vector3[] b)
        {
            for (int i = 0; i < 3; i++)
            {
                if (a.Min(p => Axis(p, i)) >= b.Max(p => Axis(p, i)) || b.Min(p => Axis(p, i)) >= a.Max(p => Axis(p, i))) return false;
            }
            Vector3[] axesA = { a[1] - a[0], a[2] - a[0], a[4] - a[0] };
            Vector3[] axesB = { b[1] - b[0], b[2] - b[0], b[4] - b[0] };
            List<Vector3> axes = new List<Vector3>(axesA.Concat(axesB));
            foreach (Vector3 u in axesA)
            {
                foreach (Vector3 v in axesB) axes.Add(Vector3.Cross(u, v));
            }
            foreach (Vector3 axis in axes)
            {
                Vector3 n = axis.normalized;
                if (n.sqrMagnitude < 0.5f) continue;
                float minA = a.Min(p => Vector3.Dot(p, n)), maxA = a.Max(p => Vector3.Dot(p, n));
                float minB = b.Min(p => Vector3.Dot(p, n)), maxB = b.Max(p => Vector3.Dot(p, n));
                if (Math.Min(maxA, maxB) - Math.Max(minA, minB) <= 1e-4f) return false;
            }
            return true;
        }
    }
}
