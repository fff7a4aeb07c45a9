// Stand-in for UnityEngine.Cloth (Unity engine): keeps its colliders and settings; simulates nothing.
namespace UnityEngine
{
    public struct ClothSphereColliderPair
    {
        public ClothSphereColliderPair(SphereCollider a, SphereCollider b)
        {
            first = a;
            second = b;
        }

        public SphereCollider first { get; set; }
        public SphereCollider second { get; set; }
    }

    public class Cloth : Component
    {
        private CapsuleCollider[] _capsuleColliders = new CapsuleCollider[0];
        private ClothSphereColliderPair[] _sphereColliders = new ClothSphereColliderPair[0];

        public bool enabled { get; set; } = true;
        public float damping { get; set; }
        public bool useGravity { get; set; } = true;

        public CapsuleCollider[] capsuleColliders
        {
            get => (CapsuleCollider[])_capsuleColliders.Clone();
            set => _capsuleColliders = value == null ? new CapsuleCollider[0] : (CapsuleCollider[])value.Clone();
        }

        public ClothSphereColliderPair[] sphereColliders
        {
            get => (ClothSphereColliderPair[])_sphereColliders.Clone();
            set => _sphereColliders = value == null ? new ClothSphereColliderPair[0] : (ClothSphereColliderPair[])value.Clone();
        }

        public Vector3[] vertices => new Vector3[0];
        public Vector3[] normals => new Vector3[0];

    }
}
