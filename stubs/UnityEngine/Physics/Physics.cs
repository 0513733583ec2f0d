// Stand-in for UnityEngine.Physics, Rigidbody, Rigidbody2D, Collider and ForceMode (Unity can't be had here): nothing
// is simulated. Bodies keep what code sets; no collider has a shape, so no query finds one.
namespace UnityEngine
{
    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius) { return new Collider[0]; }
    }

    public enum ForceMode { Impulse = 1 }

    public class Collider : Component
    {
        public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
    }

    public class Rigidbody : Component
    {
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode) { }
    }

    public sealed class Rigidbody2D : Component
    {
        public bool useAutoMass { get; set; }
        public float gravityScale { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
    }
}
