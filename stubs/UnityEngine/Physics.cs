// A plain stand-in for the game engine, not the engine: plain 2D physics. Bodies move by their
// velocity; boxes are axis-aligned; no gravity, no push-apart and no layer matrix.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each step applies drag and then velocity to the transforms of bodies that are not kinematic,
    /// then hands contacts to the engine. Boxes overlap by world position and scaled size.
    /// </summary>
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, mass = 1, drag;
        public bool isKinematic;

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (isKinematic) return;
            velocity += force / mass * (mode == ForceMode2D.Force ? Time.deltaTime : 1);
        }

        public void AddTorque(float torque)
        {
            if (!isKinematic) angularVelocity += torque / mass * Time.deltaTime;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }
    }

    /// <summary>An axis-aligned box round the object's position: size times the object's scale.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal Vector2 Half
        {
            get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); }
        }

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector2 d = transform.position - other.transform.position, h = Half + other.Half;
            return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y;
        }
    }

    public class Collision2D
    {
        public Collision2D(Collider2D other) { collider = other; }
        public Collider2D collider { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Only box colliders are tested, unlike the engine, which tests every enabled 2D collider.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            var hits = new List<Collider2D>();
            foreach (BoxCollider2D box in Object.FindObjectsOfType<BoxCollider2D>())
            {
                if (!box.enabled) continue;
                Vector2 c = box.transform.position, h = box.Half;
                var nearest = new Vector2(Math.Clamp(point.x, c.x - h.x, c.x + h.x), Math.Clamp(point.y, c.y - h.y, c.y + h.y));
                if (Vector2.Distance(nearest, point) <= radius) hits.Add(box);
            }
            return hits.ToArray();
        }

        /// <summary>Moves the bodies that are not kinematic, then sends the contact messages.</summary>
        internal static void Step(float seconds)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (body.isKinematic) continue;
                body.velocity *= 1 / (1 + body.drag * seconds);
                body.transform.position += (Vector3)(body.velocity * seconds);
                if (body.angularVelocity != 0)
                    body.transform.rotation = Quaternion.AngleAxis(body.angularVelocity * seconds, Vector3.forward) * body.transform.rotation;
            }
            Engine.StepContacts();
        }
    }
}
