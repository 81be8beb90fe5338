// Stand-in for Unity: RaycastHit and Collision.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
    }

    // What one side of a collision receives.
    public class Collision
    {
    }
}
