// Stand-in for UnityEngine.UI.ContentSizeFitter (Unity UI): resizes nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ContentSizeFitter : UIBehaviour
    {
    }
}
