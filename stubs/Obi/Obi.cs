// Stand-in for Obi Rope (physics simulation package): a rope with no particles; the solver simulates nothing.
using UnityEngine;

namespace Obi
{
    public class ObiSolver : MonoBehaviour
    {
        public Vector4[] velocities = new Vector4[0];
        public Vector4[] positions = new Vector4[0];
    }

    public class ObiFixedUpdater : MonoBehaviour
    {
    }

    public class ObiRope : MonoBehaviour
    {
        public int[] solverIndices = new int[0];

        public ObiSolver solver => GetComponentInParent<ObiSolver>();

        public Vector3 GetParticlePosition(int solverIndex)
        {
            ObiSolver owner = solver;
            if (owner == null || solverIndex < 0 || solverIndex >= owner.positions.Length)
            {
                return transform.position;
            }

            Vector4 p = owner.positions[solverIndex];
            return new Vector3(p.x, p.y, p.z);
        }

        /// <summary>
        /// Empty here, while Obi puts the rope's particles back in their initial state.
        /// </summary>
        public void ResetParticles()
        {
        }
    }

    public class ObiRopeCursor : MonoBehaviour
    {
        /// <summary>
        /// Empty here, so the rope keeps its length, while Obi's cursor changes it.
        /// </summary>
        public void ChangeLength(float newLength)
        {
        }
    }
}
