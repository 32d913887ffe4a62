// Engine stand-in: UI controls (Button, Toggle, Slider, InputField, ScrollRect) whose events really call their listeners.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
    {
        bool m_Interactable = true;

        public Graphic targetGraphic { get; set; }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        // Usable when interactable and no enabled CanvasGroup above it turns interaction off.
        public virtual bool IsInteractable() { return m_Interactable && CanvasGroup.AllowsInteraction(gameObject); }

        public virtual void Select()
        {
            EventSystem es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            EventSystem es = EventSystem.current;
            if (IsInteractable() && es != null) es.SetSelectedGameObject(gameObject, eventData);
        }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }


        void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }
        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        ToggleEvent m_OnValueChanged = new ToggleEvent();
        bool m_IsOn;

        public ToggleEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public Graphic graphic { get; set; }


        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (graphic != null) graphic.canvasRenderer.SetAlpha(value ? 1f : 0f);
                onValueChanged.Invoke(value);
            }
        }

        void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            InternalToggle();
        }
        public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
    }

    public class Slider : Selectable
    {
        public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        SliderEvent m_OnValueChanged = new SliderEvent();
        float m_MinValue, m_MaxValue = 1f, m_Value;
        bool m_WholeNumbers;

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public Direction direction { get; set; }
        public RectTransform fillRect { get; set; }
        public RectTransform handleRect { get; set; }


        public float minValue { get { return m_MinValue; } set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { if (m_WholeNumbers == value) return; m_WholeNumbers = value; Set(m_Value); } }

        public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value); } }
        public float normalizedValue
        {
            get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); }
            set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
        }

        // Clamped to the range (and rounded for whole numbers); listeners hear only real changes.
        void Set(float input)
        {
            float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9 }
        public enum InputType { Standard = 0, AutoCorrect = 1, Password = 2 }
        public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }
        public enum CharacterValidation { None = 0, Integer = 1, Decimal = 2, Alphanumeric = 3, Name = 4, EmailAddress = 5 }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        SubmitEvent m_OnEndEdit = new SubmitEvent();
        OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        string m_Text = "";
        ContentType m_ContentType;
        Text m_TextComponent;
        Graphic m_Placeholder;
        bool m_Focused;

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }


        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; UpdateLabel(); } }
        public int characterLimit { get; set; }
        public LineType lineType { get; set; }
        public InputType inputType { get; set; }
        public CharacterValidation characterValidation { get; set; }
        public char asteriskChar { get; set; } = '*';
        public bool readOnly { get; set; }
        public float caretBlinkRate { get; set; } = 0.85f;
        public int caretWidth { get; set; } = 1;
        public Color caretColor { get; set; } = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        public bool customCaretColor { get; set; }
        public Color selectionColor { get; set; } = new Color(168f / 255f, 206f / 255f, 1f, 192f / 255f);
        public int caretPosition { get; set; }
        public bool isFocused { get { return m_Focused; } }

        // Setting the content type sets the line, input and validation kinds that go with it.
        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                switch (value)
                {
                    case ContentType.Standard: inputType = InputType.Standard; characterValidation = CharacterValidation.None; break;
                    case ContentType.Autocorrected: inputType = InputType.AutoCorrect; characterValidation = CharacterValidation.None; break;
                    case ContentType.IntegerNumber: lineType = LineType.SingleLine; inputType = InputType.Standard; characterValidation = CharacterValidation.Integer; break;
                    case ContentType.DecimalNumber: lineType = LineType.SingleLine; inputType = InputType.Standard; characterValidation = CharacterValidation.Decimal; break;
                    case ContentType.Alphanumeric: lineType = LineType.SingleLine; inputType = InputType.Standard; characterValidation = CharacterValidation.Alphanumeric; break;
                    case ContentType.Name: lineType = LineType.SingleLine; inputType = InputType.Standard; characterValidation = CharacterValidation.Name; break;
                    case ContentType.EmailAddress: lineType = LineType.SingleLine; inputType = InputType.Standard; characterValidation = CharacterValidation.EmailAddress; break;
                    case ContentType.Password: lineType = LineType.SingleLine; inputType = InputType.Password; characterValidation = CharacterValidation.None; break;
                    case ContentType.Pin: lineType = LineType.SingleLine; inputType = InputType.Password; characterValidation = CharacterValidation.Integer; break;
                }
                UpdateLabel();
            }
        }

        // Null becomes empty, a single line drops line breaks and tabs, the limit cuts the end;
        // onValueChanged hears each real change.
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = (value ?? "").Replace("\0", "");
                if (lineType == LineType.SingleLine) v = v.Replace("\n", "").Replace("\t", "");
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == m_Text) return;
                m_Text = v;
                UpdateLabel();
                onValueChanged.Invoke(m_Text);
            }
        }

        // The label shows the text (masked for passwords); the placeholder shows while it is empty.
        void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = inputType == InputType.Password ? new string(asteriskChar, m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = m_Text.Length == 0;
        }

        void OnEnable() { UpdateLabel(); }
        void OnDisable() { m_Focused = false; }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_Focused = true;
        }
        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            onEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData) { ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }
        public virtual void OnSubmit(BaseEventData eventData) { ActivateInputField(); }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 m_NormalizedPosition;

        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }


        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public void StopMovement() { velocity = Vector2.zero; }

        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set
            {
                if (m_NormalizedPosition == value) return;
                m_NormalizedPosition = value;
                onValueChanged.Invoke(value);
            }
        }
        public float horizontalNormalizedPosition { get { return m_NormalizedPosition.x; } set { normalizedPosition = new Vector2(value, m_NormalizedPosition.y); } }
        public float verticalNormalizedPosition { get { return m_NormalizedPosition.y; } set { normalizedPosition = new Vector2(m_NormalizedPosition.x, value); } }
    }
}
