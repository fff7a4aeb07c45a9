// Replacement for TMPro.TMP_InputField (TextMesh Pro): text with onValueChanged, typing at the caret, focus and onSubmit.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnSubmit = new SubmitEvent();

        private bool _isFocused;
        private int _caretPosition;

        public string text
        {
            get { return m_Text; }
            set { SetText(value); }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public SubmitEvent onSubmit
        {
            get { return m_OnSubmit; }
            set { m_OnSubmit = value; }
        }

        /// <summary>
        /// Focuses the field; the caret goes to the end of the text.
        /// </summary>
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            if (!_isFocused)
            {
                _isFocused = true;
                _caretPosition = m_Text.Length;
            }
        }

        /// <summary>
        /// Submitting a focused field raises onSubmit and ends editing; an unfocused one is
        /// focused.
        /// </summary>
        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            if (_isFocused)
            {
                m_OnSubmit.Invoke(m_Text);
                _isFocused = false;
            }
            else
            {
                ActivateInputField();
            }
        }

        /// <summary>
        /// Types one character at the caret, as a key press in the focused field would.
        /// </summary>
        public void Append(char input)
        {
            if (input == '\0')
            {
                return;
            }
            int pos = Mathf.Clamp(_caretPosition, 0, m_Text.Length);
            _caretPosition = pos + 1;
            SetText(m_Text.Insert(pos, input.ToString()));
        }

        private void SetText(string value)
        {
            value = (value ?? string.Empty).Replace("\0", string.Empty);
            if (value == m_Text)
            {
                return;
            }

            m_Text = value;
            if (_caretPosition > m_Text.Length)
            {
                _caretPosition = m_Text.Length;
            }
            m_OnValueChanged.Invoke(m_Text);
        }
    }
}
