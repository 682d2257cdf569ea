// Stand-in for the interactive UI types of UnityEngine.UI (Unity engine): Selectable, Button, Toggle, Slider,
// InputField, Dropdown, ScrollRect. Values fire their onValueChanged events when they change; a click is simulated
// with OnPointerClick(new PointerEventData(null)), which does nothing on an inactive or non-interactable control.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>No event system: selecting changes nothing.</summary>
        public virtual void Select()
        {
        }

        internal bool Clickable
        {
            get { return isActiveAndEnabled && m_Interactable; }
        }
    }

    internal static class Values
    {
        /// <summary>Sets a held value and fires `changed` when it differs.</summary>
        internal static void Change<T>(ref T field, T value, UnityEvent<T> changed)
        {
            if (!Equals(field, value))
            {
                field = value;
                changed.Invoke(value);
            }
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (Clickable)
            {
                m_OnClick.Invoke();
            }
        }

        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Values.Change(ref m_IsOn, value, m_OnValueChanged); }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (Clickable)
            {
                isOn = !isOn;
            }
        }

        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>Kept within [minValue, maxValue].</summary>
        public float value
        {
            get { return m_Value; }
            set { Values.Change(ref m_Value, Mathf.Clamp(value, m_MinValue, m_MaxValue), m_OnValueChanged); }
        }

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                m_MinValue = value;
                this.value = m_Value;
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                this.value = m_Value;
            }
        }

        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private Text m_TextComponent;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public string text
        {
            get { return m_Text; }
            set { Values.Change(ref m_Text, value ?? "", m_OnValueChanged); }
        }

        public Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>Fired when editing ends; a test ends an edit with onEndEdit.Invoke(text).</summary>
        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }
    }

    public class Dropdown : Selectable
    {
        [SerializeField] private int m_Value;
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public int value
        {
            get { return m_Value; }
            set { Values.Change(ref m_Value, value, m_OnValueChanged); }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public List<OptionData> options { get; set; } = new List<OptionData>();

        public void ClearOptions()
        {
            options.Clear();
            value = 0;
        }

        public void AddOptions(List<string> texts)
        {
            options.AddRange(texts.Select(text => new OptionData {text = text}));
        }

        public class OptionData
        {
            public string text { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private Vector2 m_NormalizedPosition;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        /// <summary>The scroll position (0..1 on each axis); setting it fires onValueChanged.</summary>
        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set { Values.Change(ref m_NormalizedPosition, value, m_OnValueChanged); }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }
    }
}
