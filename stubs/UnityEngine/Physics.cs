// Stand-in for the Unity engine: physics-lite for box colliders. Raycasts by layer mask (nearest hit, a miss leaves
// the hit default), trigger enter/exit between overlapping colliders when one side has a Rigidbody, and the layer
// collision table of the project settings (each bike layer, 9 to 12, does not collide with itself).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Every collider type but BoxCollider has zero-size bounds at its transform's position
        /// here, so it overlaps only what contains that point; Unity fits the bounds to the
        /// collider's shape.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        /// <summary>
        /// Only BoxCollider overrides this, so raycasts here never hit other collider types, unlike
        /// Unity.
        /// </summary>
        internal virtual bool Raycast(Vector3 origin, Vector3 dir, out float distance) { distance = 0; return false; }
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.gameObject.rigidbody;
                    if (body != null) return body;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        Vector3 HalfExtents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector3(Mathf.Abs(s.x * size.x) / 2, Mathf.Abs(s.y * size.y) / 2, Mathf.Abs(s.z * size.z) / 2);
            }
        }

        public override Bounds bounds
        {
            get
            {
                Vector3 e = HalfExtents;
                Quaternion r = transform.rotation;
                Vector3 ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward;
                var ext = new Vector3(
                    Mathf.Abs(ax.x) * e.x + Mathf.Abs(ay.x) * e.y + Mathf.Abs(az.x) * e.z,
                    Mathf.Abs(ax.y) * e.x + Mathf.Abs(ay.y) * e.y + Mathf.Abs(az.y) * e.z,
                    Mathf.Abs(ax.z) * e.x + Mathf.Abs(ay.z) * e.y + Mathf.Abs(az.z) * e.z);
                return new Bounds(transform.TransformPoint(center), ext * 2);
            }
        }

        // Slab test in the box's own frame; a ray that starts inside the box does not hit it.
        internal override bool Raycast(Vector3 origin, Vector3 dir, out float distance)
        {
            distance = 0;
            Quaternion r = transform.rotation;
            Vector3 e = HalfExtents, p = origin - transform.TransformPoint(center);
            Vector3[] axes = { r * Vector3.right, r * Vector3.up, r * Vector3.forward };
            float[] half = { e.x, e.y, e.z };
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = Vector3.Dot(p, axes[i]), d = Vector3.Dot(dir, axes[i]);
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < -half[i] || o > half[i]) return false;
                    continue;
                }
                float t1 = (-half[i] - o) / d, t2 = (half[i] - o) / d;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (tmin < 0) return false;
            distance = tmin;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
    }

    public struct RaycastHit
    {
        public float distance;
        public Vector3 point;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        static readonly bool[,] ignored = DefaultMatrix();
        static Dictionary<long, KeyValuePair<Collider, Collider>> touching = new Dictionary<long, KeyValuePair<Collider, Collider>>();

        static bool[,] DefaultMatrix()
        {
            var m = new bool[32, 32];
            for (int layer = 9; layer <= 12; layer++) m[layer, layer] = true;
            return m;
        }

        static List<Collider> Active()
        {
            var list = new List<Collider>();
            foreach (GameObject go in Engine.SceneObjects())
                if (go.Live)
                    foreach (Component c in go.components)
                        if (c is Collider col && col.enabled && !col.destroyed) list.Add(col);
            return list;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (RaycastHit hit in Cast(origin, direction, distance, layerMask))
                if (!found || hit.distance < hitInfo.distance) { hitInfo = hit; found = true; }
            return found;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            return Cast(origin, direction, distance, layerMask).ToArray();
        }

        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return hits;
            foreach (Collider c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Raycast(origin, dir, out float d) && d <= maxDistance)
                    hits.Add(new RaycastHit { distance = d, point = origin + dir * d, collider = c });
            }
            return hits;
        }

        // Sends OnTriggerEnter when two colliders start to overlap and OnTriggerExit when they stop.
        internal static void Step()
        {
            List<Collider> all = Active();
            var now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
            var bounds = new Bounds[all.Count];
            var bodies = new Rigidbody[all.Count];
            for (int i = 0; i < all.Count; i++) { bounds[i] = all[i].bounds; bodies[i] = all[i].attachedRigidbody; }
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    if (bodies[i] == null && bodies[j] == null || bodies[i] == bodies[j]) continue;
                    if (ignored[all[i].gameObject.layer, all[j].gameObject.layer]) continue;
                    // Overlap is tested on the axis-aligned bounds, so rotated boxes can count as
                    // touching while their shapes are apart; Unity tests the shapes themselves.
                    if (!bounds[i].Intersects(bounds[j])) continue;
                    // No isTrigger flag is checked, so every such overlap yields trigger messages
                    // here, whereas Unity sends OnTriggerEnter and OnTriggerExit only when one
                    // collider is a trigger and sends collision messages otherwise.
                    now[Key(all[i], all[j])] = new KeyValuePair<Collider, Collider>(all[i], all[j]);
                }
            foreach (var pair in now)
                if (!touching.ContainsKey(pair.Key)) Notify(pair.Value, "OnTriggerEnter");
            foreach (var pair in touching)
                if (!now.ContainsKey(pair.Key) && Valid(pair.Value.Key) && Valid(pair.Value.Value)) Notify(pair.Value, "OnTriggerExit");
            touching = now;
        }

        static bool Valid(Collider c) { return !c.destroyed && c.enabled && c.gameObject.Live; }

        static long Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        static void Notify(KeyValuePair<Collider, Collider> pair, string message)
        {
            Deliver(pair.Key, pair.Value, message);
            if (Valid(pair.Value)) Deliver(pair.Value, pair.Key, message);
        }

        static void Deliver(Collider self, Collider other, string message)
        {
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (GameObject go in targets)
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && go.Live) Engine.Send(c, message, other);
        }

        internal static void Reset() { touching = new Dictionary<long, KeyValuePair<Collider, Collider>>(); }
    }
}
