// Stand-in for Tayx.Graphy's customization-scene colour picker (a UI widget): keeps the colour; no picker is shown, so its apply callback never runs.
using System;
using UnityEngine;

namespace Tayx.Graphy.CustomizationScene
{
    public class G_CUIColorPicker : MonoBehaviour
    {
        [SerializeField] private Color _color = Color.white;

        public Color Color
        {
            get => _color;
            set => _color = value;
        }

        public void SetOnApply(Action<Color> onApply)
        {
        }
    }
}
