// Stand-in for UnityEngine.UI (Unity's InputField and Dropdown: text, options, value and their events; no keyboard, no popup list).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, ISubmitHandler, IPointerClickHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected string m_Text = "";
        [SerializeField] int m_CharacterLimit;
        [SerializeField] ContentType m_ContentType = ContentType.Standard;
        [SerializeField] CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] LineType m_LineType = LineType.SingleLine;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        bool m_Focused;

        public Text textComponent { get; set; }
        public InputType inputType { get; set; } = InputType.Standard;
        public bool readOnly { get; set; }
        public char asteriskChar { get; set; } = '*';
        public int caretPosition { get; set; }
        public int selectionAnchorPosition { get; set; }
        public int selectionFocusPosition { get; set; }
        public bool wasCanceled { get; private set; }
        public OnValidateInput onValidateInput { get; set; }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

        // Setting the text keeps what the field would accept (line type, validation, character limit), then reports the change.
        public string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text == value) return;
                string v = (value ?? "").Replace("\0", string.Empty);
                if (m_LineType == LineType.SingleLine) v = v.Replace("\n", "").Replace("\t", "");
                // The whole input is validated and only then cut to the character limit, while
                // Unity validates just the first characterLimit characters of the input: with
                // limit 3 and Integer validation, "a1b2c" keeps "12" here but only "1" in Unity.
                if (onValidateInput != null || m_CharacterValidation != CharacterValidation.None)
                {
                    var sb = new StringBuilder();
                    foreach (char c in v)
                    {
                        char r = onValidateInput != null ? onValidateInput(sb.ToString(), sb.Length, c) : Validate(sb.ToString(), sb.Length, c);
                        if (r != 0) sb.Append(r);
                    }
                    v = sb.ToString();
                }
                if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
                if (m_Text == v) return;
                m_Text = v;
                caretPosition = selectionAnchorPosition = selectionFocusPosition = Math.Min(caretPosition, v.Length);
                if (textComponent != null) textComponent.text = m_ContentType == ContentType.Password || inputType == InputType.Password ? new string(asteriskChar, v.Length) : v;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        protected char Validate(string text, int pos, char ch)
        {
            switch (m_CharacterValidation)
            {
                case CharacterValidation.Integer:
                    if (char.IsDigit(ch) || (ch == '-' && pos == 0 && !text.Contains("-"))) return ch;
                    return '\0';
                case CharacterValidation.Decimal:
                    if (char.IsDigit(ch) || (ch == '-' && pos == 0 && !text.Contains("-")) || (ch == '.' && !text.Contains("."))) return ch;
                    return '\0';
                case CharacterValidation.Alphanumeric:
                    return char.IsLetterOrDigit(ch) && ch < 128 ? ch : '\0';
                case CharacterValidation.Name:
                    if (char.IsLetter(ch))
                    {
                        bool startOfWord = pos == 0 || text[pos - 1] == ' ';
                        // Here a letter after an apostrophe is always lowercased, while Unity
                        // keeps a capital there as typed, so "O'Neil" stays "O'Neil" in Unity but
                        // becomes "O'neil" here.
                        return startOfWord ? char.ToUpperInvariant(ch) : char.ToLowerInvariant(ch);
                    }
                    if (ch == '\'' && pos > 0 && text[pos - 1] != ' ' && text[pos - 1] != '\'' && !text.Contains("'")) return ch;
                    if (ch == ' ' && pos > 0 && text[pos - 1] != ' ' && text[pos - 1] != '\'') return ch;
                    return '\0';
                case CharacterValidation.EmailAddress:
                    if (char.IsLetterOrDigit(ch) && ch < 128) return ch;
                    if (ch == '@' && text.IndexOf('@') == -1) return ch;
                    if ("!#$%&'*+-/=?^_`{|}~".IndexOf(ch) >= 0) return ch;
                    if (ch == '.' && pos > 0 && text[pos - 1] != '.') return ch;
                    return '\0';
            }
            return ch;
        }

        public void ActivateInputField()
        {
            if (readOnly || !IsActive() || !IsInteractable()) return;
            m_Focused = true;
            wasCanceled = false;
        }
        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            m_OnEndEdit.Invoke(m_Text);
        }
        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
    }

    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;
            public string text { get { return m_Text; } set { m_Text = value; } }
            public Sprite image { get { return m_Image; } set { m_Image = value; } }
            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public Text captionText { get; set; }
        public Image captionImage { get; set; }
        public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        // As in Unity's player: a value equal to the current one, or set while there are no options, is ignored.
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || m_Options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public void RefreshShownValue()
        {
            OptionData data = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)] : null;
            if (captionText != null) captionText.text = data != null && data.text != null ? data.text : "";
            if (captionImage != null) { captionImage.sprite = data?.image; captionImage.enabled = captionImage.sprite != null; }
        }
    }
}
