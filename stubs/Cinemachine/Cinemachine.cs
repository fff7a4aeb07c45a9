// Stand-in for Cinemachine (Unity camera package): virtual cameras keep their settings, impulses are counted; nothing moves the camera.
using UnityEngine;

namespace Cinemachine
{
    [System.Serializable]
    public struct LensSettings
    {
        public static LensSettings Default => new LensSettings { FieldOfView = 40f };

        public float FieldOfView;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        [SerializeField] private int m_Priority = 10;

        public LensSettings m_Lens = LensSettings.Default;

        public int Priority
        {
            get => m_Priority;
            set => m_Priority = value;
        }
    }

    public class CinemachineImpulseSource : MonoBehaviour
    {
        /// <summary>No camera shakes here.</summary>
        public void GenerateImpulse()
        {
        }
    }
}
