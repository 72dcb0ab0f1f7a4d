// Plain stand-in of Unity's physics (not PhysX): axis-aligned boxes, raycasts, trigger messages and
// rigidbodies that move by velocity, force, gravity and drag, and rest on solid colliders under them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Bounds here are axis-aligned boxes from the position and center alone, so the transform's
    /// rotation and scale are ignored, unlike Unity's colliders, which follow both.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual Vector3 HalfSize => Vector3.zero;
        internal virtual Vector3 Center => Vector3.zero;
        internal Vector3 Min => transform.position + Center - HalfSize;
        internal Vector3 Max => transform.position + Center + HalfSize;
        internal bool Live => enabled && !destroyed && Engine.Live(gameObject);
        internal bool Overlaps(Collider o) =>
            Min.x < o.Max.x && o.Min.x < Max.x && Min.y < o.Max.y && o.Min.y < Max.y && Min.z < o.Max.z && o.Min.z < Max.z;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 HalfSize => size / 2;
        internal override Vector3 Center => center;
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        internal override Vector3 HalfSize => new Vector3(radius, height / 2, radius);
        internal override Vector3 Center => center;
        /// <summary>
        /// Only moves sideways at the given speed and always returns true; Unity's SimpleMove also
        /// applies gravity, stops at colliders and returns whether the controller is grounded.
        /// </summary>
        public bool SimpleMove(Vector3 speed)
        {
            transform.position += new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1, drag;
        public bool isKinematic, useGravity = true;
        internal Vector3 force;
        public void AddForce(Vector3 f) => force += f;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };

        // Host side: the project's layer names (Unity's project settings).
        public static void DefineLayer(int layer, string name) => names[layer] = name;
        internal static void Reset()
        {
            Array.Clear(names);
            names[0] = "Default";
            names[2] = "Ignore Raycast";
            names[5] = "UI";
        }
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l);
        static LayerMask() => Reset();
    }

    public static class Physics
    {
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() =>
            Engine.SceneObjects.Where(Engine.Live).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live).ToList();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = ~(1 << 2))
        {
            hitInfo = default;
            float best = maxDistance;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & 1 << c.gameObject.layer) == 0) continue;
                float near = 0, far = float.PositiveInfinity;
                bool inside = true, miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = Axis(ray.origin, i), d = Axis(ray.direction, i), lo = Axis(c.Min, i), hi = Axis(c.Max, i);
                    inside &= o > lo && o < hi;
                    if (Math.Abs(d) < 1e-8f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    miss = near > far;
                }
                if (miss || inside || near > best) continue;
                best = near;
                hitInfo = new RaycastHit { collider = c, distance = near, point = ray.GetPoint(near) };
            }
            return hitInfo.collider != null;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, LayerMask layerMask) =>
            Raycast(ray, out hitInfo, maxDistance, layerMask.value);

        static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        internal static void Simulate(float dt)
        {
            List<Collider> live = Colliders();
            foreach (Rigidbody rb in Engine.SceneObjects.Where(Engine.Live).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
            {
                if (rb.isKinematic) { rb.force = Vector3.zero; continue; }
                rb.velocity += (rb.force / rb.mass + (rb.useGravity ? gravity : Vector3.zero)) * dt;
                rb.velocity *= Mathf.Clamp(1 - rb.drag * dt, 0, 1);
                rb.force = Vector3.zero;
                Collider own = rb.GetComponent<Collider>();
                float bottom = own != null ? own.Min.y : 0;
                rb.transform.position += rb.velocity * dt;
                if (own == null || !rb.useGravity || rb.velocity.y > 0) continue;
                foreach (Collider c in live)
                    if (!c.isTrigger && c.gameObject != rb.gameObject && bottom >= c.Max.y - 1e-3f && own.Overlaps(c))
                    {
                        rb.transform.position += new Vector3(0, c.Max.y - own.Min.y, 0);
                        rb.velocity.y = 0;
                    }
            }
            foreach (var pair in contacts.ToList())
                if (!pair.Item1.Live || !pair.Item2.Live) contacts.Remove(pair);
            // Enter and exit are sent for any pair that has a trigger, with no Rigidbody needed
            // and no OnTriggerStay or collision messages; Unity needs a Rigidbody on one side and
            // sends those too.
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !a.Live || !b.Live) continue;
                    bool touching = a.Overlaps(b), known = contacts.Contains((a, b));
                    if (touching == known) continue;
                    string message = touching ? "OnTriggerEnter" : "OnTriggerExit";
                    if (touching) contacts.Add((a, b)); else contacts.Remove((a, b));
                    foreach (MonoBehaviour mb in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(mb, message, b);
                    foreach (MonoBehaviour mb in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(mb, message, a);
                }
        }
    }
}
