// Stand-in for Unity's engine: rigidbodies, sphere colliders, collisions and ray casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyConstraints
    {
        None,
        FreezePosition
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public RigidbodyConstraints constraints;
        Vector3 _settledPosition;

        internal bool Movable { get { return constraints != RigidbodyConstraints.FreezePosition; } }

        public void AddForce(Vector3 force)
        {
            // Velocity changes at once and mass is ignored; Unity divides the force by mass and
            // applies it at the next physics step.
            if (Movable)
                velocity += force * Time.fixedDeltaTime;
        }

        /// <summary>
        /// The force falls off linearly to nothing at the radius.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            var away = transform.position - explosionPosition;
            if (away.magnitude <= explosionRadius)
                AddForce(away.normalized * explosionForce * (1 - away.magnitude / explosionRadius));
        }

        /// <summary>
        /// A move from outside since the last step (a script setting the position) stops the
        /// velocity along each axis that it went against, as a wall would.
        /// </summary>
        internal void Move(float deltaTime)
        {
            if (!Movable)
            {
                velocity = Vector3.zero;
                return;
            }
            var moved = transform.position - _settledPosition;
            if (moved.x * velocity.x < 0) velocity.x = 0;
            if (moved.y * velocity.y < 0) velocity.y = 0;
            if (moved.z * velocity.z < 0) velocity.z = 0;
            velocity += Physics.gravity * deltaTime;
            transform.position += velocity * deltaTime;
        }

        internal void Settle()
        {
            _settledPosition = transform.position;
        }
    }

    public class Collider : Component
    {
    }

    public sealed class SphereCollider : Collider
    {
        public float radius = 0.5f;

        /// <summary>
        /// Only the local x scale counts here; Unity scales a sphere's radius by the largest
        /// absolute axis of its world scale.
        /// </summary>
        internal float WorldRadius { get { return radius * transform.localScale.x; } }
    }

    public sealed class Collision
    {
        public readonly Collider collider;

        internal Collision(Collider collider)
        {
            this.collider = collider;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;

        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        const int Iterations = 4;
        static HashSet<Tuple<Collider, Collider>> _touching = new HashSet<Tuple<Collider, Collider>>();

        /// <summary>
        /// The nearest sphere that the ray enters.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            var found = false;
            // Only sphere colliders are tested; Unity casts against every collider and skips one
            // the ray starts inside, which this loop can hit at a negative distance.
            foreach (var sphere in Spheres())
            {
                var along = Vector3.Dot(sphere.transform.position - ray.origin, ray.direction);
                var miss = (ray.origin + ray.direction * along - sphere.transform.position).sqrMagnitude;
                var radius = sphere.WorldRadius;
                var distance = along - (float)Math.Sqrt(Math.Max(radius * radius - miss, 0));
                if (miss > radius * radius || along < 0 || found && distance >= hitInfo.distance)
                    continue;
                found = true;
                hitInfo = new RaycastHit { collider = sphere, point = ray.origin + ray.direction * distance, distance = distance };
            }
            return found;
        }

        static List<SphereCollider> Spheres()
        {
            return Object.FindObjectsOfType(typeof(SphereCollider)).Cast<SphereCollider>().ToList();
        }

        /// <summary>
        /// Moves the bodies, then pushes overlapping spheres apart (a sphere without a body stays)
        /// and takes away the speed at which they close. Both objects of a pair that starts to
        /// touch get OnCollisionEnter.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            var bodies = Object.FindObjectsOfType(typeof(Rigidbody)).Cast<Rigidbody>().ToList();
            bodies.ForEach(i => i.Move(deltaTime));

            var spheres = Spheres();
            var touching = new HashSet<Tuple<Collider, Collider>>();
            for (var iteration = 0; iteration < Iterations; iteration++)
                for (var i = 0; i < spheres.Count; i++)
                    for (var j = i + 1; j < spheres.Count; j++)
                        if (Separate(spheres[i], spheres[j]))
                            touching.Add(Tuple.Create<Collider, Collider>(spheres[i], spheres[j]));
            bodies.ForEach(i => i.Settle());

            foreach (var pair in touching.Where(i => !_touching.Contains(i)))
            {
                pair.Item1.gameObject.SendMessage("OnCollisionEnter", new Collision(pair.Item2));
                pair.Item2.gameObject.SendMessage("OnCollisionEnter", new Collision(pair.Item1));
            }
            _touching = touching;
        }

        static bool Separate(SphereCollider a, SphereCollider b)
        {
            var bodyA = a.rigidbody;
            var bodyB = b.rigidbody;
            var delta = b.transform.position - a.transform.position;
            var overlap = a.WorldRadius + b.WorldRadius - delta.magnitude;
            if (bodyA == null && bodyB == null || overlap <= 0)
                return false;

            var movesA = bodyA != null && bodyA.Movable;
            var movesB = bodyB != null && bodyB.Movable;
            if (!movesA && !movesB)
                return true;
            var normal = delta.magnitude > 1e-5f ? delta.normalized : new Vector3(0, 1, 0);
            var share = movesA && movesB ? 0.5f : 1f;
            var closing = Vector3.Dot((movesB ? bodyB.velocity : Vector3.zero) - (movesA ? bodyA.velocity : Vector3.zero), normal);
            if (movesA)
            {
                a.transform.position -= normal * overlap * share;
                if (closing < 0) bodyA.velocity += normal * closing * share;
            }
            if (movesB)
            {
                b.transform.position += normal * overlap * share;
                if (closing < 0) bodyB.velocity -= normal * closing * share;
            }
            return true;
        }
    }
}
