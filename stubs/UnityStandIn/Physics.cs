// Stand-in for UnityEngine physics: colliders are spheres of a radius at their transform; triggers
// fire when two colliders start or stop overlapping; raycasts hit those spheres. Unity cannot be
// had here.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get; set; }
        public float radius { get; set; } = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            }
        }

        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            Collider s = (Collider)source;
            m_Enabled = s.m_Enabled;
            isTrigger = s.isTrigger;
            radius = s.radius;
        }
    }

    public class SphereCollider : Collider { }
    /// <summary>
    /// MeshCollider adds nothing to Collider, so here it is tested as a sphere of radius at its
    /// transform like any other collider; in Unity a MeshCollider collides by its mesh, and radius
    /// belongs only to SphereCollider.
    /// </summary>
    public class MeshCollider : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }

        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            Rigidbody s = (Rigidbody)source;
            velocity = s.velocity;
            useGravity = s.useGravity;
            isKinematic = s.isKinematic;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        static readonly HashSet<Tuple<Collider, Collider>> s_Touching = new HashSet<Tuple<Collider, Collider>>();

        internal static void Clear() { s_Touching.Clear(); }

        static List<Collider> Live()
        {
            return Engine.FindAll(typeof(Collider)).Cast<Collider>().Where(c => c.enabled).ToList();
        }

        static bool Related(Transform a, Transform b) { return a.IsChildOf(b) || b.IsChildOf(a); }

        // Moves free rigidbodies under gravity, then sends OnTriggerEnter/Exit to both objects of a
        // pair that started or stopped overlapping.
        internal static void Simulate()
        {
            foreach (Rigidbody rb in Engine.FindAll(typeof(Rigidbody)).Cast<Rigidbody>())
            {
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * Time.deltaTime;
                rb.transform.position += rb.velocity * Time.deltaTime;
            }
            List<Collider> all = Live();
            HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (Related(a.transform, b.transform)) continue;
                    float r = a.WorldRadius + b.WorldRadius;
                    // isTrigger and Rigidbody play no part here: any overlapping pair outside one
                    // hierarchy gets OnTriggerEnter, whereas Unity sends trigger messages only
                    // when one collider is a trigger and a Rigidbody is involved.
                    if ((a.transform.position - b.transform.position).sqrMagnitude <= r * r) now.Add(Tuple.Create(a, b));
                }
            foreach (Tuple<Collider, Collider> pair in now)
            {
                if (s_Touching.Contains(pair)) continue;
                Send(pair.Item1, "OnTriggerEnter", pair.Item2);
                Send(pair.Item2, "OnTriggerEnter", pair.Item1);
            }
            foreach (Tuple<Collider, Collider> pair in s_Touching)
            {
                if (now.Contains(pair) || pair.Item1 == null || pair.Item2 == null) continue;
                Send(pair.Item1, "OnTriggerExit", pair.Item2);
                Send(pair.Item2, "OnTriggerExit", pair.Item1);
            }
            s_Touching.Clear();
            s_Touching.UnionWith(now);
        }

        static void Send(Collider to, string message, Collider other)
        {
            if (to == null || other == null || !to.gameObject.activeInHierarchy) return;
            foreach (Component c in to.gameObject.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.enabled && !mb.m_Destroyed) Engine.Call(mb, message, other);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            float best = maxDistance;
            Vector3 d = ray.direction.normalized;
            foreach (Collider c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 oc = ray.origin - c.transform.position;
                float r = c.WorldRadius;
                float b = Vector3.Dot(oc, d);
                float disc = b * b - (oc.sqrMagnitude - r * r);
                if (disc < 0f) continue;
                float s = Mathf.Sqrt(disc);
                float t = -b - s;
                // A ray that starts inside a sphere hits that sphere's far side here; Unity's
                // Raycast does not report colliders that contain the ray's origin.
                if (t < 0f) t = -b + s;
                if (t < 0f || t > best) continue;
                best = t;
                found = true;
                Vector3 p = ray.origin + d * t;
                hitInfo = new RaycastHit { point = p, collider = c };
            }
            return found;
        }
    }
}
