// Stand-in for Knife.HDRPOutline.Core.OutlineObject (HDRP outline effect): keeps its colour, draws nothing.
using UnityEngine;

namespace Knife.HDRPOutline.Core
{
    public class OutlineObject : MonoBehaviour
    {
        [SerializeField] private Color _color = Color.white;

        public Color Color
        {
            get => _color;
            set => _color = value;
        }
    }
}
