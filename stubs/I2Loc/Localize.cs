// Stand-in for I2.Loc.Localize (I2 Localization): a component that writes its term's translation into the text on its GameObject.
using TMPro;
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        [SerializeField] private string mTerm = string.Empty;

        private string _lastLocalizedLanguage;

        public string Term
        {
            get => mTerm;
            set => SetTerm(value);
        }

        public void SetTerm(string primary)
        {
            if (!string.IsNullOrEmpty(primary))
            {
                mTerm = primary;
            }

            OnLocalize(true);
        }

        /// <summary>
        /// Writes the translation, with the parameters of this object's LocalizationParamsManagers, into
        /// the TMP or UI text here. A term without a translation leaves the text as it is.
        /// </summary>
        public void OnLocalize(bool Force = false)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return;
            }

            string language = LocalizationManager.CurrentLanguage;
            if (!Force && _lastLocalizedLanguage == language)
            {
                return;
            }

            _lastLocalizedLanguage = language;
            if (!LocalizationManager.TryGetTranslation(mTerm, out string translation, applyParameters: true,
                    localParametersRoot: gameObject))
            {
                return;
            }

            var tmpText = GetComponent<TMP_Text>();
            if (tmpText != null)
            {
                tmpText.text = translation;
                return;
            }

            var uiText = GetComponent<UnityEngine.UI.Text>();
            if (uiText != null)
            {
                uiText.text = translation;
            }
        }

        private void OnEnable()
        {
            OnLocalize(true);
        }
    }
}
