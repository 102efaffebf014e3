// Stand-in for the game engine's physics (UnityEngine.Physics, colliders, Rigidbody, WheelCollider).
// Not the real engine: colliders are world axis-aligned boxes, bodies fall under gravity and rest on
// what is below them, and triggers report the pairs that start or stop overlapping.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Simulates physics over Engine.objects. Step first moves each active, non-kinematic Rigidbody
    /// by gravity and drag, and Fall stops it on the highest box below. Step then compares the
    /// overlapping trigger pairs with the set kept from the last step, to send enter and exit
    /// messages. Raycast and OverlapSphere test against the same boxes.
    /// </summary>
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
    }

    public enum ForceMode { Force, Impulse }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        internal virtual Vector3 Extents => Vector3.zero;
        internal Vector3 Middle => transform.position + transform.rotation * center;
        internal Vector3 Min => Middle - Extents;
        internal Vector3 Max => Middle + Extents;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
        internal override Vector3 Extents => size / 2;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Vector3 Extents => new Vector3(radius, radius, radius);
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        internal override Vector3 Extents => new Vector3(radius, Math.Max(radius, height / 2), radius);
    }

    public class Rigidbody : Component
    {
        const float Mass = 1f;
        bool kinematic;

        public Vector3 velocity;
        public float drag;
        public bool freezeRotation;

        /// <summary>A kinematic body is moved only by its transform; it loses its speed.</summary>
        public bool isKinematic
        {
            get => kinematic;
            set
            {
                kinematic = value;
                if (value) velocity = Vector3.zero;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!kinematic) velocity += mode == ForceMode.Impulse ? force / Mass : force / Mass * Time.deltaTime;
        }
    }

    /// <summary>Keeps what the car script tells it; its pose is its transform's, turned by the steer angle.</summary>
    public class WheelCollider : Component
    {
        /// <summary>
        /// Torques are only stored and move nothing, whereas in Unity they drive the attached
        /// Rigidbody through the wheel.
        /// </summary>
        public float motorTorque;
        public float brakeTorque;
        public float steerAngle;

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation * Quaternion.Euler(0, steerAngle, 0);
        }
    }

    public static class Physics
    {
        const float Gravity = -9.81f;
        internal static readonly HashSet<(Collider, Collider)> pairs = new HashSet<(Collider, Collider)>();

        static List<Collider> Live()
        {
            var list = new List<Collider>();
            foreach (var go in Engine.objects)
                if (go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is Collider col && col.enabled) list.Add(col);
            return list;
        }

        static bool InMask(Collider c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        /// <summary>The nearest collider ahead; one that holds the origin is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float best = maxDistance;
            foreach (var c in Live())
            {
                if (!InMask(c, layerMask) || !Enter(origin, d, c.Min, c.Max, out float t, out Vector3 point) || t > best) continue;
                best = t;
                hitInfo = new RaycastHit { collider = c, point = point };
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Raycast(origin, direction, out _, maxDistance, layerMask);
        }

        /// <summary>Where the ray enters the box; the point lies exactly on the face it enters.</summary>
        static bool Enter(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, out Vector3 point)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            int face = 0;
            t = 0;
            point = o;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-7f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return false;
                    continue;
                }
                float a = (mins[i] - os[i]) / ds[i], b = (maxs[i] - os[i]) / ds[i];
                if (Math.Min(a, b) > near)
                {
                    near = Math.Min(a, b);
                    face = i;
                }
                far = Math.Min(far, Math.Max(a, b));
            }
            if (near < 0 || near > far) return false;
            t = near;
            float[] p = { o.x + d.x * t, o.y + d.y * t, o.z + d.z * t };
            p[face] = ds[face] > 0 ? mins[face] : maxs[face];
            point = new Vector3(p[0], p[1], p[2]);
            return true;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var found = new List<Collider>();
            foreach (var c in Live())
            {
                Vector3 min = c.Min, max = c.Max;
                var nearest = new Vector3(Math.Clamp(position.x, min.x, max.x), Math.Clamp(position.y, min.y, max.y), Math.Clamp(position.z, min.z, max.z));
                if (InMask(c, layerMask) && Vector3.Distance(nearest, position) <= radius) found.Add(c);
            }
            return found.ToArray();
        }

        static bool Overlap(Collider a, Collider b)
        {
            const float e = 0.0001f;
            Vector3 amin = a.Min, amax = a.Max, bmin = b.Min, bmax = b.Max;
            return amin.x < bmax.x - e && bmin.x < amax.x - e && amin.y < bmax.y - e && bmin.y < amax.y - e && amin.z < bmax.z - e && bmin.z < amax.z - e;
        }

        /// <summary>One physics step: bodies move, then trigger pairs are compared with the last step.</summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (var go in Engine.objects.ToArray())
            {
                var body = go.GetComponent<Rigidbody>();
                if (body == null || body.isKinematic || !go.activeInHierarchy) continue;
                body.velocity += new Vector3(0, Gravity * dt, 0);
                body.velocity *= Math.Clamp(1 - body.drag * dt, 0, 1);
                Fall(body, dt);
            }

            var live = Live();
            var attached = new Dictionary<Collider, Rigidbody>();
            foreach (var c in live) attached[c] = c.GetComponentInParent<Rigidbody>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    // Unity reports a trigger pair only when one side has a Rigidbody. Here any
                    // overlapping pair that includes a trigger counts, unless both colliders sit
                    // under the same Rigidbody.
                    if ((a.isTrigger || b.isTrigger) && (attached[a] == null || attached[a] != attached[b]) && Overlap(a, b)) now.Add((a, b));
                }
            // Only enter and exit are sent; Unity also sends OnTriggerStay on every step that a
            // pair keeps overlapping.
            foreach (var pair in now)
                if (!pairs.Contains(pair)) Send("OnTriggerEnter", pair);
            foreach (var pair in pairs)
                if (!now.Contains(pair)) Send("OnTriggerExit", pair);
            pairs.Clear();
            pairs.UnionWith(now);
        }

        static void Fall(Rigidbody body, float dt)
        {
            var own = new List<Collider>();
            foreach (var c in body.gameObject.components)
                if (c is Collider col && col.enabled && !col.isTrigger) own.Add(col);
            Vector3 p = body.transform.position, min = p, max = p;
            if (own.Count > 0)
            {
                min = own[0].Min;
                max = own[0].Max;
            }
            float bottom = min.y, moved = bottom + body.velocity.y * dt, top = float.NegativeInfinity;
            foreach (var c in Live())
            {
                if (c.isTrigger || c.transform.IsUnder(body.transform)) continue;
                Vector3 cmin = c.Min, cmax = c.Max;
                bool under = min.x <= cmax.x && max.x >= cmin.x && min.z <= cmax.z && max.z >= cmin.z;
                if (under && cmax.y <= bottom + 0.001f && cmax.y > moved) top = Math.Max(top, cmax.y);
            }
            // Only falling is blocked: horizontal and upward motion pass through other colliders,
            // which Unity's solver would stop.
            p += body.velocity * dt;
            if (top > float.NegativeInfinity)
            {
                p.y += top - moved;
                body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
            }
            body.transform.position = p;
        }

        static void Send(string message, (Collider a, Collider b) pair)
        {
            Deliver(message, pair.a, pair.b);
            Deliver(message, pair.b, pair.a);
        }

        static void Deliver(string message, Collider to, Collider other)
        {
            if (to.destroyed || !to.gameObject.activeInHierarchy) return;
            foreach (var c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken) Engine.Call(mb, message, other);
        }
    }
}
