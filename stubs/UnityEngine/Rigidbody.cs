// Stand-in for UnityEngine.Rigidbody (Unity engine): keeps its values; forces change the kept velocity, and each fixed
// step moves a non-kinematic body by its velocity, slowed by its drag, gravity pulling one that uses it down to the
// ground (the plane y = 0), where friction slows it until it rests (no other collisions).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        private static readonly List<Rigidbody> s_bodies = new List<Rigidbody>();

        /// <summary>The ground's friction (the engine's default material's): a body on it slows by this times gravity.</summary>
        private const float GroundFriction = 0.6f;

        public Rigidbody()
        {
            s_bodies.Add(this);
        }

        /// <summary>
        /// The physics step after the FixedUpdates: each non-kinematic body of an active object in a scene moves by its
        /// velocity, which its drag slows, gravity speeds downwards while it is above the ground and friction slows while it
        /// lies on it.
        /// </summary>
        internal static void Simulate(float step)
        {
            s_bodies.RemoveAll(b => b._destroyed);
            foreach (Rigidbody body in s_bodies.ToArray())
            {
                if (body.isKinematic || body._gameObject._scene == null || !body._gameObject.activeInHierarchy)
                {
                    continue;
                }
                Vector3 position = body.transform.position;
                if (body.useGravity && position.y > 0f)
                {
                    body.velocity += Physics.gravity * step;
                }
                body.velocity *= Mathf.Clamp01(1f - body.drag * step);
                if (body.useGravity && position.y <= 0f)
                {
                    Vector3 along = new Vector3(body.velocity.x, 0f, body.velocity.z);
                    float speed = Mathf.Max(along.magnitude - GroundFriction * Physics.gravity.magnitude * step, 0f);
                    body.velocity = new Vector3(0f, body.velocity.y, 0f) + along.normalized * speed;
                }
                if (body.velocity != Vector3.zero)
                {
                    Vector3 moved = position + body.velocity * step;
                    if (body.useGravity && position.y >= 0f && moved.y < 0f)
                    {
                        // It lands on the ground and stops falling.
                        moved.y = 0f;
                        body.velocity = new Vector3(body.velocity.x, 0f, body.velocity.z);
                    }
                    body.transform.position = moved;
                }
            }
        }

        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public bool freezeRotation { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
            {
                return;
            }
            switch (mode)
            {
                case ForceMode.Impulse:
                    velocity += force / Mathf.Max(mass, 0.0001f);
                    break;
                case ForceMode.VelocityChange:
                    velocity += force;
                    break;
                case ForceMode.Acceleration:
                    velocity += force * Time.fixedDeltaTime;
                    break;
                default:
                    velocity += force * Time.fixedDeltaTime / Mathf.Max(mass, 0.0001f);
                    break;
            }
        }

        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        public void Sleep()
        {
            velocity = Vector3.zero;
        }

        public void WakeUp()
        {
        }
    }
}
