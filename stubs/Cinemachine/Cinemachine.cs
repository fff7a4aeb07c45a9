// Stand-in for Cinemachine (Unity camera package): the brain on the main camera gives it the pose and lens of the live
// virtual camera (a cut, no blend); impulses shake nothing.
using System.Collections.Generic;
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
        private static readonly List<CinemachineVirtualCamera> s_activated = new List<CinemachineVirtualCamera>();

        [SerializeField] private int m_Priority = 10;

        public LensSettings m_Lens = LensSettings.Default;

        public int Priority
        {
            get => m_Priority;
            set => m_Priority = value;
        }

        /// <summary>The active virtual camera of the highest priority; of equal ones, the one activated last.</summary>
        public static CinemachineVirtualCamera Live
        {
            get
            {
                CinemachineVirtualCamera live = null;
                foreach (CinemachineVirtualCamera camera in s_activated)
                {
                    if (camera != null && camera.isActiveAndEnabled && (live == null || camera.Priority >= live.Priority))
                    {
                        live = camera;
                    }
                }
                return live;
            }
        }

        private void OnEnable()
        {
            s_activated.Remove(this);
            s_activated.Add(this);
        }

        private void OnDisable()
        {
            s_activated.Remove(this);
        }
    }

    /// <summary>On the main camera: after the frame's updates the camera takes the live virtual camera's pose and lens.</summary>
    public class CinemachineBrain : MonoBehaviour
    {
        private void LateUpdate()
        {
            CinemachineVirtualCamera live = CinemachineVirtualCamera.Live;
            if (live == null)
            {
                return;
            }
            transform.SetPositionAndRotation(live.transform.position, live.transform.rotation);
            GetComponent<Camera>().fieldOfView = live.m_Lens.FieldOfView;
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
