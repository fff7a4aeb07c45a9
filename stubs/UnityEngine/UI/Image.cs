// Stand-in for UnityEngine.UI.Image (Unity UI): keeps its sprite, override sprite and fill amount.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        private Sprite _overrideSprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>
        /// Shown instead of sprite while set; reading it gives sprite when none is set.
        /// </summary>
        public Sprite overrideSprite
        {
            get { return _overrideSprite != null ? _overrideSprite : m_Sprite; }
            set { _overrideSprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }
}
