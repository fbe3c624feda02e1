// Stand-in for Unity's physics (Physics, Rigidbody, Collider, Collision, ForceMode, LayerMask): plain bodies
// with gravity, drag and spin that land, bounce and come to rest on "Ground" floor planes; no body-to-body contacts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };
        static int nextLayer = 8;

        // Each distinct name keeps its own index; a name not seen before gets the next free one from 8 up.
        public static int NameToLayer(string layerName)
        {
            int layer;
            if (false == layers.TryGetValue(layerName, out layer))
            {
                layer = nextLayer++;
                layers.Add(layerName, layer);
            }
            return layer;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        // The body's half-extent before scale; the collider is treated as a sphere of this size.
        public float radius = 0.5f;

        // The radius times the largest component of the world scale.
        internal float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return radius * MathF.Max(MathF.Abs(s.x), MathF.Max(MathF.Abs(s.y), MathF.Abs(s.z)));
        }
    }

    public class Collision
    {
        // The other collider of the contact.
        public Collider collider { get; internal set; }
        public Vector3 impulse { get; internal set; }
    }

    public class Rigidbody : Component
    {
        const float BounceSpeed = 0.5f;
        const float Restitution = 0.3f;
        const float Friction = 6f;
        const float RestSpeedSqr = 0.01f;

        public float mass = 1f;
        public Vector3 velocity;
        // Radians per second, in world space.
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float drag;
        public float angularDrag = 0.05f;
        public float maxAngularVelocity = 7f;

        // Accelerations added since the last step, applied over the next one.
        Vector3 acceleration;
        Vector3 angularAcceleration;
        bool asleep;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            asleep = false;
            switch (mode)
            {
                case ForceMode.Force: acceleration += force * (1f / mass); break;
                case ForceMode.Acceleration: acceleration += force; break;
                case ForceMode.Impulse: velocity += force * (1f / mass); break;
            }
        }

        // Inertia is taken as the mass.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            asleep = false;
            switch (mode)
            {
                case ForceMode.Force: angularAcceleration += torque * (1f / mass); break;
                case ForceMode.Acceleration: angularAcceleration += torque; break;
                case ForceMode.Impulse: angularVelocity += torque * (1f / mass); break;
            }
        }

        // Stops the body; it stays put until the next AddForce or AddTorque.
        public void Sleep()
        {
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
            asleep = true;
        }

        internal void Step(float dt, List<Collider> floors)
        {
            Vector3 a = acceleration;
            Vector3 angularA = angularAcceleration;
            acceleration = Vector3.zero;
            angularAcceleration = Vector3.zero;
            if (isKinematic || asleep)
            {
                return;
            }

            float startFall = -velocity.y;
            if (useGravity)
            {
                a += Physics.gravity;
            }
            velocity = (velocity + a * dt) * MathF.Max(0f, 1f - drag * dt);
            angularVelocity = (angularVelocity + angularA * dt) * MathF.Max(0f, 1f - angularDrag * dt);
            if (angularVelocity.sqrMagnitude > maxAngularVelocity * maxAngularVelocity)
            {
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            }

            Transform t = transform;
            Vector3 previous = t.position;
            t.position = previous + velocity * dt;
            float w = MathF.Sqrt(angularVelocity.sqrMagnitude);
            if (0f < w)
            {
                t.rotation = Quaternion.AngleAxis(w * dt * (180f / MathF.PI), angularVelocity * (1f / w)) * t.rotation;
            }

            Collider own = GetComponent<Collider>();
            if (null != own && own.enabled && false == own.isTrigger)
            {
                Land(own, previous.y, startFall, dt, floors);
            }
        }

        // Puts the body back on the highest floor it was above, bouncing a fast fall, and slows it by friction.
        void Land(Collider own, float previousY, float startFall, float dt, List<Collider> floors)
        {
            Collider floor = null;
            float floorY = 0f;
            foreach (Collider c in floors)
            {
                float y = c.transform.position.y;
                if (y <= previousY && (null == floor || y > floorY))
                {
                    floor = c;
                    floorY = y;
                }
            }
            float radius = own.WorldRadius();
            Vector3 p = transform.position;
            if (null == floor || p.y > floorY + radius)
            {
                return;
            }
            p.y = floorY + radius;
            transform.position = p;

            Vector3 before = velocity;
            Vector3 v = velocity;
            bool bounce = BounceSpeed < startFall && v.y < 0f;
            if (bounce)
            {
                v.y = -v.y * Restitution;
                // A body seldom lands square: the bounce sets it tumbling about a random level axis.
                angularVelocity += Quaternion.Euler(0f, Random.Range(0f, 360f), 0f) * Vector3.right * startFall;
            }
            else if (v.y < 0f)
            {
                v.y = 0f;
            }
            float keep = MathF.Max(0f, 1f - Friction * dt);
            v.x *= keep;
            v.z *= keep;
            angularVelocity *= keep;
            if (v.sqrMagnitude < RestSpeedSqr && angularVelocity.sqrMagnitude < RestSpeedSqr)
            {
                v = Vector3.zero;
                angularVelocity = Vector3.zero;
            }
            velocity = v;

            if (bounce)
            {
                Vector3 impulse = (v - before) * mass;
                Collision hit = new Collision { collider = floor, impulse = impulse };
                Collision hitFloor = new Collision { collider = own, impulse = impulse };
                gameObject.SendMessage("OnCollisionEnter", hit, SendMessageOptions.DontRequireReceiver);
                floor.gameObject.SendMessage("OnCollisionEnter", hitFloor, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        // True if an enabled collider (triggers too) on the mask's layers overlaps the sphere; a Ground is a plane.
        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
            {
                Collider c = (Collider)o;
                if (false == c.enabled || 0 == (layerMask & (1 << c.gameObject.layer)))
                {
                    continue;
                }
                Vector3 p = c.transform.position;
                bool overlaps = c.CompareTag("Ground")
                    ? MathF.Abs(position.y - p.y) <= radius
                    : Vector3.Distance(position, p) <= radius + c.WorldRadius();
                if (overlaps)
                {
                    return true;
                }
            }
            return false;
        }

        // One physics step, run by the frame loop before Update.
        internal static void Simulate(float dt)
        {
            List<Collider> floors = new List<Collider>();
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
            {
                Collider c = (Collider)o;
                if (c.enabled && false == c.isTrigger && c.CompareTag("Ground"))
                {
                    floors.Add(c);
                }
            }
            foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
            {
                ((Rigidbody)o).Step(dt, floors);
            }
        }
    }
}
