// Stand-in for the Unity engine's 2D physics (UnityEngine), boxes only: a collider is an
// axis-aligned box; a Rigidbody2D falls under gravity and moves by its velocity, lands on the top of
// a solid box it falls onto, and is told of its first contact with each box. Boxes stop nothing else.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float gravityScale = 1;
        internal HashSet<Collider2D> touching = new HashSet<Collider2D>();
    }

    public class Collider2D : Component {
        public Vector2 offset, size = new Vector2(1, 1);
        public bool isTrigger;

        internal float left => transform.position.x + offset.x - size.x / 2;
        internal float right => left + size.x;
        internal float bottom => transform.position.y + offset.y - size.y / 2;
        internal float top => bottom + size.y;
    }

    public class Collision2D {
        public GameObject gameObject;
    }

    public struct RaycastHit2D {
        public Collider2D collider;
    }

    public static class Physics2D {
        const float gravity = 9.81f, contact = 0.01f;

        static List<Collider2D> Colliders() => GameObject.all.Where(g => g.live).SelectMany(g => g.components.OfType<Collider2D>()).ToList();

        /// <summary>
        /// The nearest box on a layer of the mask that the ray meets within distance.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
            var hit = new RaycastHit2D();
            float nearest = float.MaxValue;
            direction = direction * (1 / direction.magnitude);
            foreach (var c in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0)) {
                float near = 0, far = distance;
                if (Slab(origin.x, direction.x, c.left, c.right, ref near, ref far) && Slab(origin.y, direction.y, c.bottom, c.top, ref near, ref far) && near < nearest) {
                    nearest = near;
                    hit.collider = c;
                }
            }
            return hit;
        }

        static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far) {
            if (direction == 0) return origin >= min && origin <= max;
            float a = (min - origin) / direction, b = (max - origin) / direction;
            near = Math.Max(near, Math.Min(a, b));
            far = Math.Min(far, Math.Max(a, b));
            return near <= far;
        }

        internal static void Step(float dt) {
            var colliders = Colliders();
            foreach (var body in colliders.Select(c => c.GetComponent<Rigidbody2D>()).Where(b => b != null).Distinct().ToList()) {
                // Only the first box on the body's object moves and collides here, whereas Unity
                // uses every collider attached to the body.
                var box = body.GetComponent<Collider2D>();
                var others = colliders.Where(c => c.gameObject != body.gameObject).ToList();
                float was_bottom = box.bottom;
                body.velocity.y -= gravity * body.gravityScale * dt;
                var p = body.transform.position;
                body.transform.position = new Vector3(p.x + body.velocity.x * dt, p.y + body.velocity.y * dt, p.z);
                foreach (var c in others.Where(c => !c.isTrigger && body.velocity.y <= 0 && was_bottom >= c.top - contact && box.bottom <= c.top && box.left < c.right && c.left < box.right)) {
                    body.transform.position += new Vector3(0, c.top - box.bottom, 0);
                    body.velocity.y = 0;
                }
                var now = others.Where(c => box.left <= c.right && c.left <= box.right && box.bottom <= c.top + contact && c.bottom <= box.top + contact).ToHashSet();
                foreach (var c in now.Where(c => !body.touching.Contains(c)).ToList()) {
                    // Only the moving body's object is told, and only on entering; Unity also
                    // tells the other object and sends Stay and Exit messages.
                    if (c.isTrigger) body.gameObject.Send("OnTriggerEnter2D", c);
                    else body.gameObject.Send("OnCollisionEnter2D", new Collision2D { gameObject = c.gameObject });
                }
                body.touching = now;
            }
        }
    }
}
