// Stand-in for Unity: Rigidbody and its enums (moved by Physics.Simulate).
namespace UnityEngine
{
    /// <summary>
    /// AddForce changes velocity at once for Impulse and VelocityChange, dividing by mass for
    /// Impulse. Force and Acceleration are instead queued as an acceleration. Integrate applies
    /// that acceleration and gravity over the step, damps by drag and zeroes frozen axes. It also
    /// turns the transform by angular velocity, returns the move and clears the queue.
    /// </summary>
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        Vector3 m_Velocity, m_AngularVelocity;
        internal Vector3 pendingAcceleration;   // Force/Acceleration added since the last step, applied over its dt
        internal bool sleeping;

        public float mass = 1f;
        public float drag = 0f;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool detectCollisions = true;
        public RigidbodyConstraints constraints;

        public Vector3 velocity { get => m_Velocity; set { m_Velocity = value; sleeping = false; } }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: pendingAcceleration += force / mass; break;
                case ForceMode.Acceleration: pendingAcceleration += force; break;
                case ForceMode.Impulse: m_Velocity += force / mass; break;
                case ForceMode.VelocityChange: m_Velocity += force; break;
            }
        }

        public void WakeUp() { sleeping = false; }

        // Velocity with the frozen position axes zeroed.
        internal Vector3 Constrain(Vector3 v)
        {
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            return v;
        }

        // Advances velocity (and rotation) by dt; returns how far the body should move, which
        // Physics.Simulate applies axis by axis against the other colliders.
        internal Vector3 Integrate(float dt)
        {
            Vector3 move = Vector3.zero;
            if (!isKinematic && !sleeping)
            {
                Vector3 v = m_Velocity;
                if (useGravity) v += Physics.gravity * dt;
                v += pendingAcceleration * dt;
                v *= Mathf.Clamp01(1f - drag * dt);
                m_Velocity = v = Constrain(v);
                move = v * dt;
                Vector3 w = m_AngularVelocity * Mathf.Clamp01(1f - angularDrag * dt);
                m_AngularVelocity = w;
                if (w.sqrMagnitude > 1e-12f && (constraints & RigidbodyConstraints.FreezeRotation) != RigidbodyConstraints.FreezeRotation)
                    transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
            }
            pendingAcceleration = Vector3.zero;
            return move;
        }
    }
}
