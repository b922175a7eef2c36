// Stand-in for Unity's 2D physics (UnityEngine): circle colliders, casts, bodies moved by forces,
// and trigger messages. Only what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Collider2D : Component {
        public bool isTrigger { get; set; }
    }

    /// <summary>
    /// A circle centred on its transform.
    /// </summary>
    public class CircleCollider2D : Collider2D {
        public float radius { get; set; } = 0.5f;
    }

    public struct RaycastHit2D {
        internal float distance;

        public Collider2D collider { get; internal set; }
    }

    public class Rigidbody2D : Component {
        internal Vector2 force;

        public Vector2 velocity { get; set; }

        public void AddForce(Vector2 added) => force = (Vector3)force + added;
    }

    public static class Physics2D {
        static HashSet<(Collider2D trigger, Collider2D other)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Cast(origin, 0f, direction, distance).FirstOrDefault();

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance) => Cast(origin, radius, direction, distance).FirstOrDefault();

        /// <summary>
        /// The box is swept as a circle of half its width; the angle is not used.
        /// </summary>
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance) => Cast(origin, size.x / 2f, direction, distance);

        /// <summary>
        /// Every active collider whose circle, widened by radius, the ray enters within distance,
        /// nearest first. One that already holds the origin is passed over.
        /// </summary>
        static RaycastHit2D[] Cast(Vector2 origin, float radius, Vector2 direction, float distance) {
            var along = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var collider in Object.FindObjectsOfType<CircleCollider2D>()) {
                Vector2 fromCentre = (Vector3)origin - collider.transform.position;
                float reach = collider.radius + radius;
                float outside = fromCentre.x * fromCentre.x + fromCentre.y * fromCentre.y - reach * reach;
                float towards = fromCentre.x * along.x + fromCentre.y * along.y;
                float discriminant = towards * towards - outside;
                if (outside <= 0f || discriminant < 0f) {
                    continue;
                }
                float entry = -towards - MathF.Sqrt(discriminant);
                if (entry >= 0f && entry <= distance) {
                    hits.Add(new RaycastHit2D { collider = collider, distance = entry });
                }
            }
            return hits.OrderBy(hit => hit.distance).ToArray();
        }

        /// <summary>
        /// Forces move bodies, then each trigger's object hears of each other object's collider
        /// that overlaps it, and once more when that ends.
        /// </summary>
        internal static void Step() {
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>()) {
                body.velocity = (Vector3)body.velocity + (Vector3)body.force * Time.deltaTime;
                body.force = Vector2.zero;
                body.transform.position += (Vector3)body.velocity * Time.deltaTime;
            }
            var colliders = Object.FindObjectsOfType<CircleCollider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var trigger in colliders.Where(item => item.isTrigger)) {
                foreach (var other in colliders.Where(item => item.gameObject != trigger.gameObject)) {
                    if (((Vector2)(other.transform.position - trigger.transform.position)).Length < trigger.radius + other.radius) {
                        now.Add((trigger, other));
                        trigger.gameObject.SendMessage("OnTriggerStay2D", other, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
            foreach (var (trigger, other) in touching.Except(now)) {
                trigger.gameObject.SendMessage("OnTriggerExit2D", other, SendMessageOptions.DontRequireReceiver);
            }
            touching = now;
        }

        internal static void Clear() => touching.Clear();
    }
}
