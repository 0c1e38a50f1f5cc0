// Stand-in for UnityEngine.UI.InputField: text kept within characterLimit and the content type's
// characters; setting it shows it in textComponent (placeholder shown when empty) and raises
// onValueChanged when it changes. Focus comes from ActivateInputField or a click; deactivating
// a focused field raises onEndEdit. There is no on-screen keyboard.
using System;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler, IUpdateSelectedHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] ContentType m_ContentType = ContentType.Standard;
        [SerializeField] InputType m_InputType = InputType.Standard;
        [SerializeField] char m_AsteriskChar = '*';
        [SerializeField] LineType m_LineType = LineType.SingleLine;
        [SerializeField] bool m_HideMobileInput;
        [SerializeField] CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] Color m_CaretColor = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        [SerializeField] Color m_SelectionColor = new Color(168f / 255f, 206f / 255f, 255f / 255f, 192f / 255f);
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] bool m_ReadOnly;

        [NonSerialized] bool m_Focused;

        protected InputField() { }

        public string text { get { return m_Text; } set { SetText(value, true); } }
        public void SetTextWithoutNotify(string input) { SetText(input, false); }

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; UpdateLabel(); } }
        public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; EnforceContentType(); } }
        public InputType inputType { get { return m_InputType; } set { m_InputType = value; m_ContentType = ContentType.Custom; } }
        public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
        public CharacterValidation characterValidation { get { return m_CharacterValidation; } set { m_CharacterValidation = value; m_ContentType = ContentType.Custom; } }
        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); SetText(m_Text, true); } }
        public char asteriskChar { get { return m_AsteriskChar; } set { m_AsteriskChar = value; UpdateLabel(); } }
        public bool hideMobileInput { get { return m_HideMobileInput; } set { m_HideMobileInput = value; } }
        public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
        public bool multiLine { get { return m_LineType != LineType.SingleLine; } }
        public Color caretColor { get { return m_CaretColor; } set { m_CaretColor = value; } }
        public Color selectionColor { get { return m_SelectionColor; } set { m_SelectionColor = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        [Obsolete("onValueChange has been renamed to onValueChanged")]
        public OnChangeEvent onValueChange { get { return onValueChanged; } set { onValueChanged = value; } }
        public OnValidateInput onValidateInput { get; set; }
        public bool isFocused { get { return m_Focused; } }
        public bool wasCanceled { get; private set; }
        public int caretPosition { get; set; }

        void EnforceContentType()
        {
            switch (m_ContentType)
            {
                case ContentType.IntegerNumber: case ContentType.Pin: m_CharacterValidation = CharacterValidation.Integer; break;
                case ContentType.DecimalNumber: m_CharacterValidation = CharacterValidation.Decimal; break;
                case ContentType.Alphanumeric: m_CharacterValidation = CharacterValidation.Alphanumeric; break;
                case ContentType.Name: m_CharacterValidation = CharacterValidation.Name; break;
                case ContentType.EmailAddress: m_CharacterValidation = CharacterValidation.EmailAddress; break;
                case ContentType.Custom: return;
                default: m_CharacterValidation = CharacterValidation.None; break;
            }
            m_InputType = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin ? InputType.Password : InputType.Standard;
            SetText(m_Text, true);
        }

        // Keeps the characters that the validation allows, as typing them one by one would.
        string Validate(string input)
        {
            var sb = new StringBuilder();
            foreach (char c in input ?? "")
            {
                if (m_CharacterLimit > 0 && sb.Length >= m_CharacterLimit) break;
                char ch = c;
                string s = sb.ToString();
                switch (m_CharacterValidation)
                {
                    case CharacterValidation.Integer: if (!(char.IsDigit(ch) || (ch == '-' && s.Length == 0))) ch = '\0'; break;
                    case CharacterValidation.Decimal: if (!(char.IsDigit(ch) || (ch == '-' && s.Length == 0) || (ch == '.' && !s.Contains(".")))) ch = '\0'; break;
                    case CharacterValidation.Alphanumeric: if (!char.IsLetterOrDigit(ch)) ch = '\0'; break;
                    // Unity's Name validation also fixes capitalization and repeated spaces or
                    // apostrophes; this stub only filters characters.
                    case CharacterValidation.Name: if (!(char.IsLetter(ch) || ch == ' ' || ch == '\'' || ch == '-')) ch = '\0'; break;
                    // Unity's email validation admits only letters, digits and a fixed set of
                    // symbols, with a single @; this stub drops only whitespace.
                    case CharacterValidation.EmailAddress: if (char.IsWhiteSpace(ch)) ch = '\0'; break;
                }
                if (ch != '\0' && onValidateInput != null) ch = onValidateInput(s, s.Length, ch);
                if (ch != '\0' && (multiLine || (ch != '\n' && ch != '\r'))) sb.Append(ch);
            }
            return sb.ToString();
        }

        protected virtual void SetText(string value, bool sendCallback)
        {
            string v = Validate(value);
            if (m_Text == v) { UpdateLabel(); return; }
            m_Text = v;
            UpdateLabel();
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }

        protected void UpdateLabel()
        {
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            if (m_TextComponent == null) return;
            m_TextComponent.text = m_InputType == InputType.Password ? new string(m_AsteriskChar, m_Text.Length) : m_Text;
        }

        public void ActivateInputField()
        {
            // This stub sets focus at once, while Unity defers activation to its next update, so
            // there isFocused turns true a frame later.
            if (!isActiveAndEnabled || !IsInteractable()) return;
            wasCanceled = false;
            m_Focused = true;
            caretPosition = m_Text.Length;
        }

        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        public void ForceLabelUpdate() { UpdateLabel(); }

        protected override void OnEnable() { base.OnEnable(); if (m_Text == null) m_Text = string.Empty; UpdateLabel(); }
        protected override void OnDisable() { m_Focused = false; base.OnDisable(); }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            // When the field is already focused, this stub ends the edit; Unity's OnSubmit only
            // schedules activation of an unfocused field.
            if (!m_Focused) ActivateInputField(); else DeactivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        /// <summary>
        /// This method is empty in the stub, so keys never edit the text; Unity handles typing,
        /// caret movement and submit keys here.
        /// </summary>
        public virtual void OnUpdateSelected(BaseEventData eventData) { }
    }
}
