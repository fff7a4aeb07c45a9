// Replacement for TMPro.TMP_InputField (TextMesh Pro): text with onValueChanged, the character limit and validator, focus and end-edit/submit events.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable, ISubmitHandler
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SelectionEvent : UnityEvent<string>
        {
        }

        [SerializeField] protected TMP_Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private bool m_ReadOnly;
        [SerializeField] protected TMP_InputValidator m_InputValidator;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] private SelectionEvent m_OnSelect = new SelectionEvent();
        [SerializeField] private SelectionEvent m_OnDeselect = new SelectionEvent();

        private bool _isFocused;
        private int _caretPosition;

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public TMP_Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set { m_Placeholder = value; }
        }

        /// <summary>
        /// 0 means no limit.
        /// </summary>
        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                SetText(m_Text, true);
            }
        }

        public bool readOnly
        {
            get { return m_ReadOnly; }
            set { m_ReadOnly = value; }
        }

        public TMP_InputValidator inputValidator
        {
            get { return m_InputValidator; }
            set { m_InputValidator = value; }
        }

        public OnValidateInput onValidateInput { get; set; }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public SubmitEvent onSubmit
        {
            get { return m_OnSubmit; }
            set { m_OnSubmit = value; }
        }

        public SelectionEvent onSelect
        {
            get { return m_OnSelect; }
            set { m_OnSelect = value; }
        }

        public SelectionEvent onDeselect
        {
            get { return m_OnDeselect; }
            set { m_OnDeselect = value; }
        }

        public bool isFocused
        {
            get { return _isFocused; }
        }

        public int caretPosition
        {
            get { return _caretPosition; }
            set { _caretPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public void SetTextWithoutNotify(string input)
        {
            SetText(input, false);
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
                m_OnSelect.Invoke(m_Text);
            }
        }

        /// <summary>
        /// Ends editing: onEndEdit gets the text, then onDeselect.
        /// </summary>
        public void DeactivateInputField(bool clearSelection = false)
        {
            if (!_isFocused)
            {
                return;
            }
            _isFocused = false;
            m_OnEndEdit.Invoke(m_Text);
            m_OnDeselect.Invoke(m_Text);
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
                DeactivateInputField();
            }
            else
            {
                ActivateInputField();
            }
        }

        /// <summary>
        /// Types one character at the caret, through the validator and the character limit, as a
        /// key press in the focused field would.
        /// </summary>
        public void Append(char input)
        {
            if (m_ReadOnly || (m_CharacterLimit > 0 && m_Text.Length >= m_CharacterLimit && m_InputValidator == null))
            {
                return;
            }

            string newText = m_Text;
            int pos = Mathf.Clamp(_caretPosition, 0, newText.Length);
            if (!InsertValidated(ref newText, ref pos, input))
            {
                return;
            }
            _caretPosition = pos;
            SetText(newText, true);
        }

        private bool InsertValidated(ref string target, ref int pos, char input)
        {
            if (m_InputValidator != null)
            {
                // The validator inserts accepted characters and moves the caret itself.
                return m_InputValidator.Validate(ref target, ref pos, input) != '\0';
            }

            char c = onValidateInput != null ? onValidateInput(target, pos, input) : input;
            if (c == '\0')
            {
                return false;
            }
            target = target.Insert(pos, c.ToString());
            pos++;
            return true;
        }

        /// <summary>
        /// The new text passes, character by character, through the validator (if any) and is
        /// cut to the character limit; the text component shows it.
        /// </summary>
        private void SetText(string value, bool sendCallback)
        {
            if (value == null)
            {
                value = string.Empty;
            }
            value = value.Replace("\0", string.Empty);

            if (m_InputValidator != null || onValidateInput != null)
            {
                string validated = string.Empty;
                int pos = 0;
                foreach (char c in value)
                {
                    InsertValidated(ref validated, ref pos, c);
                }
                value = validated;
            }

            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit)
            {
                value = value.Substring(0, m_CharacterLimit);
            }

            if (value == m_Text)
            {
                return;
            }

            m_Text = value;
            if (_caretPosition > m_Text.Length)
            {
                _caretPosition = m_Text.Length;
            }
            if (m_TextComponent != null)
            {
                m_TextComponent.text = m_Text;
            }
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Text);
            }
        }
    }
}
