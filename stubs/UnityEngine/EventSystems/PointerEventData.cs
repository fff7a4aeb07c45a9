// Stand-in for UnityEngine.EventSystems.PointerEventData (Unity UI): keeps the pointer state it is given.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }
}
