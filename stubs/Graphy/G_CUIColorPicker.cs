// Stand-in for Tayx.Graphy's customization-scene colour picker (a UI widget): keeps the colour and calls back on Apply.
using System;
using UnityEngine;

namespace Tayx.Graphy.CustomizationScene
{
    public class G_CUIColorPicker : MonoBehaviour
    {
        [SerializeField] private Color _color = Color.white;

        private Action<Color> _onApply;

        public Color Color
        {
            get => _color;
            set => _color = value;
        }

        public void SetOnApply(Action<Color> onApply)
        {
            _onApply = onApply;
        }

        /// <summary>What the picker's apply button does: hands the chosen colour to the callback.</summary>
        public void Apply()
        {
            _onApply?.Invoke(_color);
        }
    }
}
