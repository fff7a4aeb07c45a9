// Stand-in for UnityEngine.EventSystems.RaycastResult (Unity UI): one hit of a UI raycast.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
