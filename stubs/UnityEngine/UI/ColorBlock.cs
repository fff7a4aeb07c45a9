// Stand-in for UnityEngine.UI.ColorBlock (Unity UI): the tint colours of a Selectable's states; nothing is tinted here, so no colour is kept.
using System;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
    }
}
