// Stand-in for UnityEngine.Cloth (Unity engine): keeps its capsule colliders; simulates nothing.
namespace UnityEngine
{
    public class Cloth : Component
    {
        private CapsuleCollider[] _capsuleColliders = new CapsuleCollider[0];

        public CapsuleCollider[] capsuleColliders
        {
            get => (CapsuleCollider[])_capsuleColliders.Clone();
            set => _capsuleColliders = value == null ? new CapsuleCollider[0] : (CapsuleCollider[])value.Clone();
        }
    }
}
