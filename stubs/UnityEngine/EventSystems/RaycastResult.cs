// Stand-in for UnityEngine.EventSystems.RaycastResult (Unity UI): one hit of a UI raycast.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public float distance;
        public int index;
        public int depth;
        public int sortingOrder;
        public Vector2 screenPosition;
        public Vector3 worldPosition;
        public Vector3 worldNormal;

        private GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
            set { _gameObject = value; }
        }

        public bool isValid
        {
            get { return _gameObject != null; }
        }

        public void Clear()
        {
            this = default;
        }
    }
}
