// Stand-in for Unity's UI controls (UnityEngine.UI): Selectable, Button, Toggle, Slider, Dropdown, ScrollRect and Scrollbar.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A control that can be made non-interactable, by itself or by a CanvasGroup above it.</summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        /// <summary>The target graphic as an Image; without one, the Image on this object (added blank if missing).</summary>
        public Image image
        {
            get
            {
                if (m_TargetGraphic == null)
                {
                    m_TargetGraphic = GetComponent<Graphic>() ?? gameObject.AddComponent<Image>();
                }
                return m_TargetGraphic as Image;
            }
            set => m_TargetGraphic = value;
        }

        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled)
                {
                    if (!group.interactable)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        break;
                    }
                }
            }
            return true;
        }

        /// <summary>Pressing only changes how the control looks, which is not drawn here.</summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }

        /// <summary>Stores a changed value and tells the listeners.</summary>
        protected void SetValue<T>(ref T field, T value, UnityEvent<T> changed)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                changed.Invoke(value);
            }
        }

        /// <summary>A left click on an active, interactable control.</summary>
        protected bool Clickable(PointerEventData eventData) => eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable();
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (Clickable(eventData))
            {
                m_OnClick.Invoke();
            }
        }
    }

    /// <summary>An on/off switch: a click flips it, and every change tells onValueChanged.</summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public bool isOn { get => m_IsOn; set => SetValue(ref m_IsOn, value, m_OnValueChanged); }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (Clickable(eventData))
            {
                isOn = !isOn;
            }
        }
    }

    /// <summary>A value kept between minValue and maxValue; every change tells onValueChanged.</summary>
    public class Slider : Selectable
    {
        [System.Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public float value { get => m_Value; set => SetValue(ref m_Value, Mathf.Clamp(value, m_MinValue, m_MaxValue), m_OnValueChanged); }
    }

    /// <summary>The legacy dropdown: its options and the chosen index; a change tells onValueChanged.</summary>
    public class Dropdown : Selectable
    {
        [System.Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;

            public OptionData(string text) { m_Text = text; }

            public string text { get => m_Text; set => m_Text = value; }
        }

        [System.Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] int m_Value;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options { get => m_Options; set => m_Options = value; }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public int value { get => m_Value; set => SetValue(ref m_Value, Mathf.Clamp(value, 0, m_Options.Count - 1), m_OnValueChanged); }

        public void AddOptions(List<string> newOptions) => m_Options.AddRange(newOptions.ConvertAll(o => new OptionData(o)));
    }

    /// <summary>A scroll view: its content and scrollbars and the scroll position, from 0 to 1, as stored values.</summary>
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] Scrollbar m_HorizontalScrollbar;
        [SerializeField] Scrollbar m_VerticalScrollbar;
        [SerializeField] float m_HorizontalNormalizedPosition;

        public RectTransform content { get => Wired(ref m_Content, "m_Content"); set => m_Content = value; }
        public Scrollbar horizontalScrollbar { get => m_HorizontalScrollbar; set => m_HorizontalScrollbar = value; }
        public Scrollbar verticalScrollbar { get => m_VerticalScrollbar; set => m_VerticalScrollbar = value; }
        public Vector2 velocity { get; set; }
        public float horizontalNormalizedPosition { get => m_HorizontalNormalizedPosition; set => m_HorizontalNormalizedPosition = value; }
    }

    public class Scrollbar : Selectable { }
}
