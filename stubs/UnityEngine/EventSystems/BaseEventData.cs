// Stand-in for UnityEngine.EventSystems.AbstractEventData/BaseEventData (Unity UI): the data passed to UI handlers.
namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
