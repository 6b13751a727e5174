// Stands in for the Unity engine: UnityEngine.UI.InputField (text, validation, focus and typing).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A single-line text field. Selecting or submitting it focuses it at the end of the frame;
    /// while focused and selected it takes the keys of each frame (so they neither navigate nor
    /// submit): it appends the typed characters (Input.inputString, backspace deletes), Enter ends
    /// the edit and Escape cancels it, restoring the text it had when focused. Ending the edit or
    /// losing the selection fires onEndEdit. Each added character goes through onValidateInput
    /// when set, else through the content type's rule; '\0' drops it.
    /// </summary>
    public class InputField : Selectable, IUpdateSelectedHandler, ISubmitHandler
    {
        public enum ContentType
        {
            Standard = 0,
            DecimalNumber = 3
        }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] private ContentType m_ContentType = ContentType.Standard;
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] protected string m_Text = string.Empty;
        private OnValidateInput m_OnValidateInput;
        [NonSerialized] private bool m_AllowInput;
        [NonSerialized] private bool m_ShouldActivateNextUpdate;
        [NonSerialized] private bool m_WasCanceled;
        [NonSerialized] private string m_OriginalText = string.Empty;

        public string text { get => this.m_Text; set => this.SetText(value, true); }
        public bool isFocused => this.m_AllowInput;
        public bool wasCanceled => this.m_WasCanceled;

        public Text textComponent
        {
            get { return this.m_TextComponent; }
            set
            {
                this.m_TextComponent = value;
                this.UpdateLabel();
            }
        }

        public Graphic placeholder
        {
            get { return this.m_Placeholder; }
            set
            {
                this.m_Placeholder = value;
                this.UpdateLabel();
            }
        }

        public int characterLimit { get => this.m_CharacterLimit; set => this.m_CharacterLimit = Math.Max(0, value); }
        public ContentType contentType { get => this.m_ContentType; set => this.m_ContentType = value; }
        public OnChangeEvent onValueChanged { get => this.m_OnValueChanged; set => this.m_OnValueChanged = value; }
        public SubmitEvent onEndEdit { get => this.m_OnEndEdit; set => this.m_OnEndEdit = value; }
        public OnValidateInput onValidateInput { get => this.m_OnValidateInput; set => this.m_OnValidateInput = value; }

        public void ActivateInputField()
        {
            if (this.m_TextComponent != null && this.IsActive() && this.IsInteractable())
            {
                this.m_ShouldActivateNextUpdate = true;
            }
        }

        public void DeactivateInputField()
        {
            if (!this.m_AllowInput)
            {
                return;
            }

            this.m_AllowInput = false;
            if (this.m_WasCanceled)
            {
                this.text = this.m_OriginalText;
            }

            this.m_OnEndEdit.Invoke(this.m_Text);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            this.ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            this.DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (this.IsActive() && this.IsInteractable() && !this.isFocused)
            {
                this.m_ShouldActivateNextUpdate = true;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            this.UpdateLabel();
        }

        protected override void OnDisable()
        {
            this.DeactivateInputField();
            base.OnDisable();
        }

        protected virtual void LateUpdate()
        {
            if (this.m_ShouldActivateNextUpdate)
            {
                this.m_ShouldActivateNextUpdate = false;
                if (!this.isFocused)
                {
                    this.ActivateInputFieldInternal();
                }
            }
        }

        public virtual void OnUpdateSelected(BaseEventData eventData)
        {
            if (!this.isFocused)
            {
                return;
            }

            eventData.Use();
            // Unity reads key events rather than Input.inputString, with caret movement, Delete,
            // selection and clipboard keys, none of which act here.
            foreach (char c in Input.inputString)
            {
                if (c == '\b')
                {
                    if (this.m_Text.Length > 0)
                    {
                        this.m_Text = this.m_Text.Substring(0, this.m_Text.Length - 1);
                        this.SendOnValueChangedAndUpdateLabel();
                    }
                }
                else if (c == '\n' || c == '\r')
                {
                    this.DeactivateInputField();
                    return;
                }
                else
                {
                    this.Append(c);
                }
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                this.m_WasCanceled = true;
                this.DeactivateInputField();
            }
            else if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                this.DeactivateInputField();
            }
        }

        private void ActivateInputFieldInternal()
        {
            if (EventSystem.current == null)
            {
                return;
            }

            if (EventSystem.current.currentSelectedGameObject != this.gameObject)
            {
                EventSystem.current.SetSelectedGameObject(this.gameObject);
            }

            // Focusing selects nothing here, so typing adds to the current text. Unity selects all
            // the text on focus by default, so the first typed character replaces it.
            this.m_AllowInput = true;
            this.m_OriginalText = this.m_Text;
            this.m_WasCanceled = false;
        }

        private void Append(char input)
        {
            if (this.m_CharacterLimit > 0 && this.m_Text.Length >= this.m_CharacterLimit)
            {
                return;
            }

            // Validators get the text length as the insert position; Unity passes the caret
            // position and inserts the character there.
            input = this.m_OnValidateInput != null ? this.m_OnValidateInput(this.m_Text, this.m_Text.Length, input) : this.Validate(this.m_Text, this.m_Text.Length, input);
            if (input != '\0')
            {
                this.m_Text += input;
                this.SendOnValueChangedAndUpdateLabel();
            }
        }

        private void SetText(string value, bool sendCallback)
        {
            if (this.m_Text == value)
            {
                return;
            }

            // Unity also removes '\n' and '\t' from text set on a single-line field; here they
            // stay.
            value = (value ?? string.Empty).Replace("\0", string.Empty);
            if (this.m_OnValidateInput != null || this.m_ContentType != ContentType.Standard)
            {
                OnValidateInput validator = this.m_OnValidateInput ?? this.Validate;
                int count = this.m_CharacterLimit > 0 ? Math.Min(this.m_CharacterLimit, value.Length) : value.Length;
                this.m_Text = string.Empty;
                for (int i = 0; i < count; i++)
                {
                    char c = validator(this.m_Text, this.m_Text.Length, value[i]);
                    if (c != '\0')
                    {
                        this.m_Text += c;
                    }
                }
            }
            else
            {
                this.m_Text = this.m_CharacterLimit > 0 && value.Length > this.m_CharacterLimit ? value.Substring(0, this.m_CharacterLimit) : value;
            }

            if (sendCallback)
            {
                this.m_OnValueChanged.Invoke(this.m_Text);
            }

            this.UpdateLabel();
        }

        /// <summary>
        /// Decimal numbers take digits, one leading minus sign and one decimal point.
        /// </summary>
        private char Validate(string text, int pos, char ch)
        {
            if (this.m_ContentType != ContentType.DecimalNumber || (ch >= '0' && ch <= '9'))
            {
                return ch;
            }

            if (ch == '-' && pos == 0 && !text.StartsWith("-"))
            {
                return ch;
            }

            return ch == '.' && !text.Contains('.') ? ch : '\0';
        }

        private void SendOnValueChangedAndUpdateLabel()
        {
            this.m_OnValueChanged.Invoke(this.m_Text);
            this.UpdateLabel();
        }

        private void UpdateLabel()
        {
            if (this.m_TextComponent != null)
            {
                this.m_TextComponent.text = this.m_Text;
            }

            if (this.m_Placeholder != null)
            {
                this.m_Placeholder.enabled = string.IsNullOrEmpty(this.m_Text);
            }
        }
    }
}
