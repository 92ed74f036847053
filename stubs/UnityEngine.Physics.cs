// Stand-in for Unity's physics: the plainest step that lets the scripts run, once a frame after the
// scripts' FixedUpdate. Bodies that are not kinematic move by their velocity (no gravity, no
// collision response); a FixedJoint holds its connected body at the joint's position; a SpringJoint
// breaks when spring x (distance - maxDistance) passes breakForce. Colliders (spheres and boxes,
// rotation and scale left out) that start or stop overlapping send OnTriggerEnter/OnTriggerExit,
// or OnCollisionEnter/OnCollisionExit when neither is a trigger, to both colliders' objects and to
// their rigidbodies' objects. A pair needs a rigidbody on at least one side.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic, useGravity = true, detectCollisions = true;
        public Vector3 position { get => transform.position; set => transform.position = value; }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal Vector3 Center => transform.position + center;
        /// <summary>The point of this collider nearest to p.</summary>
        internal abstract Vector3 Closest(Vector3 p);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 d = p - Center;
            return d.magnitude <= radius ? p : Center + d * (radius / d.magnitude);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 c = Center;
            return new Vector3(
                System.Math.Clamp(p.x, c.x - size.x / 2, c.x + size.x / 2),
                System.Math.Clamp(p.y, c.y - size.y / 2, c.y + size.y / 2),
                System.Math.Clamp(p.z, c.z - size.z / 2, c.z + size.z / 2));
        }
    }

    public class Collision
    {
        public GameObject gameObject { get; }
        internal Collision(Collider other)
        {
            gameObject = other.attachedRigidbody != null ? other.attachedRigidbody.gameObject : other.gameObject;
        }
    }

    public struct RaycastHit
    {
        public Transform transform { get; set; }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor;
        public bool autoConfigureConnectedAnchor = true, enableCollision;
        public float breakForce = float.PositiveInfinity;
    }

    public class FixedJoint : Joint { }

    public class SpringJoint : Joint
    {
        public float spring = 10f, damper = 0.2f, maxDistance, tolerance = 0.025f;
    }

    public static class Physics
    {
        /// <summary>
        /// Pairs stay ignored until IgnoreCollision undoes them or Reset runs, while Unity drops a
        /// pair's ignore state when either collider is deactivated.
        /// </summary>
        private static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        private static Dictionary<(int, int), (Collider, Collider)> touching = new Dictionary<(int, int), (Collider, Collider)>();

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore) ignored.Add(Key(collider1, collider2));
            else ignored.Remove(Key(collider1, collider2));
        }

        public static bool GetIgnoreCollision(Collider collider1, Collider collider2) => ignored.Contains(Key(collider1, collider2));

        private static (int, int) Key(Collider a, Collider b) =>
            a.GetInstanceID() < b.GetInstanceID() ? (a.GetInstanceID(), b.GetInstanceID()) : (b.GetInstanceID(), a.GetInstanceID());

        internal static void Reset()
        {
            ignored.Clear();
            touching.Clear();
        }

        internal static void Simulate(float dt)
        {
            // angularVelocity is never applied, so no body turns here, unlike Unity.
            foreach (var body in Engine.Live<Rigidbody>().ToList())
                if (!body.isKinematic) body.position += body.velocity * dt;

            foreach (var joint in Engine.Live<Joint>().ToList())
            {
                if (joint.connectedBody == null) continue;
                Vector3 at = joint.transform.position + joint.transform.rotation * joint.anchor;
                // The spring only measures stretch to decide breaking: it never pulls the
                // connected body, and damper and tolerance go unread, unlike Unity's SpringJoint.
                float force = joint is SpringJoint s ? s.spring * (Vector3.Distance(at, joint.connectedBody.position) - s.maxDistance) : 0f;
                // A FixedJoint never breaks here, whatever its breakForce, while Unity breaks any
                // joint whose force passes breakForce.
                if (joint is FixedJoint) joint.connectedBody.position = at;
                else if (force > joint.breakForce)
                {
                    joint.SendMessage("OnJointBreak", force);
                    Object.Destroy(joint);
                }
            }

            var colliders = Engine.Live<Collider>().Where(c => c.enabled && c.attachedRigidbody?.detectCollisions != false).ToList();
            var now = new Dictionary<(int, int), (Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    var key = Key(a, b);
                    if (!Counts(a, b) || !Overlap(a, b)) continue;
                    now[key] = (a, b);
                    if (!touching.ContainsKey(key)) Contact(a, b, "Enter");
                }
            foreach (var pair in touching)
            {
                var (a, b) = pair.Value;
                if (!now.ContainsKey(pair.Key) && colliders.Contains(a) && colliders.Contains(b) && Counts(a, b)) Contact(a, b, "Exit");
            }
            touching = now;
        }

        // Colliders of one body, or of no body at all, never meet; nor do ignored pairs.
        private static bool Counts(Collider a, Collider b) => a.attachedRigidbody != b.attachedRigidbody && !ignored.Contains(Key(a, b));

        private static bool Overlap(Collider a, Collider b)
        {
            if (b is SphereCollider) (a, b) = (b, a);
            if (a is SphereCollider s) return Vector3.Distance(b.Closest(s.Center), s.Center) <= s.radius;
            BoxCollider x = (BoxCollider)a, y = (BoxCollider)b;
            Vector3 d = x.Center - y.Center;
            return System.Math.Abs(d.x) * 2 <= x.size.x + y.size.x && System.Math.Abs(d.y) * 2 <= x.size.y + y.size.y
                && System.Math.Abs(d.z) * 2 <= x.size.z + y.size.z;
        }

        private static void Contact(Collider a, Collider b, string phase)
        {
            // Collision messages go out even when both bodies are kinematic, or one is kinematic
            // and the other has no body, while Unity sends none for those pairs.
            string message = (a.isTrigger || b.isTrigger ? "OnTrigger" : "OnCollision") + phase;
            Notify(a, b, message);
            Notify(b, a, message);
        }

        private static void Notify(Collider self, Collider other, string message)
        {
            object value = message.StartsWith("OnTrigger") ? other : new Collision(other);
            self.gameObject.SendMessage(message, value);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, value);
        }
    }
}
