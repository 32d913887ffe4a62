// Engine stand-in: UI controls (Button, Toggle, Slider, InputField, ScrollRect) whose events really call their listeners.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        bool m_Interactable = true;

        public Graphic targetGraphic { get; set; }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        // A press selects the control in the current EventSystem, when it can be used.
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (m_Interactable && EventSystem.current != null) EventSystem.current.currentSelectedGameObject = gameObject;
        }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>
        /// The event data is ignored, so any pointer button clicks. Unity clicks only on the left
        /// button, and also refuses when an enclosing CanvasGroup is not interactable.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable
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
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        SliderEvent m_OnValueChanged = new SliderEvent();
        float m_MaxValue = 1f, m_Value;

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }


        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); } }

        public virtual float value { get { return m_Value; } set { Set(value); } }

        // Clamped to the range from 0 to maxValue; listeners hear only real changes.
        void Set(float input)
        {
            // This stub has no minValue, so the low end is 0, or maxValue when that is negative.
            // Unity clamps between minValue and maxValue.
            float v = Mathf.Clamp(input, Mathf.Min(0f, m_MaxValue), Mathf.Max(0f, m_MaxValue));
            if (m_Value == v) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8 }
        public enum InputType { Standard = 0, AutoCorrect = 1, Password = 2 }
        public enum LineType { SingleLine = 0, MultiLineNewline = 2 }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        string m_Text = "";
        ContentType m_ContentType;
        Text m_TextComponent;

        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }


        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
        public int characterLimit { get; set; }
        public LineType lineType { get; set; }
        public InputType inputType { get; set; }
        public char asteriskChar { get; set; } = '*';
        public float caretBlinkRate { get; set; } = 0.85f;
        public int caretWidth { get; set; } = 1;
        public Color caretColor { get; set; } = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        public bool customCaretColor { get; set; }

        // Setting the content type sets the line and input kinds that go with it.
        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                switch (value)
                {
                    case ContentType.Standard: inputType = InputType.Standard; break;
                    case ContentType.Autocorrected: inputType = InputType.AutoCorrect; break;
                    case ContentType.IntegerNumber: lineType = LineType.SingleLine; inputType = InputType.Standard; break;
                    case ContentType.DecimalNumber: lineType = LineType.SingleLine; inputType = InputType.Standard; break;
                    case ContentType.Alphanumeric: lineType = LineType.SingleLine; inputType = InputType.Standard; break;
                    case ContentType.Name: lineType = LineType.SingleLine; inputType = InputType.Standard; break;
                    case ContentType.EmailAddress: lineType = LineType.SingleLine; inputType = InputType.Standard; break;
                    case ContentType.Password: lineType = LineType.SingleLine; inputType = InputType.Password; break;
                    case ContentType.Pin: lineType = LineType.SingleLine; inputType = InputType.Password; break;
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
                // Characters are not checked against the content type here. Unity's InputField
                // drops the characters that the content type's validation refuses, such as letters
                // in an IntegerNumber field.
                string v = (value ?? "").Replace("\0", "");
                if (lineType == LineType.SingleLine) v = v.Replace("\n", "").Replace("\t", "");
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == m_Text) return;
                m_Text = v;
                UpdateLabel();
                onValueChanged.Invoke(m_Text);
            }
        }

        // The label shows the text (masked for passwords).
        void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = inputType == InputType.Password ? new string(asteriskChar, m_Text.Length) : m_Text;
        }

        void OnEnable() { UpdateLabel(); }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public Vector2 velocity { get; set; }
        public void StopMovement() { velocity = Vector2.zero; }
    }
}
