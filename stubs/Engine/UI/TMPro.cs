// Stand-in for TextMesh Pro (TMPro): texts keep their values, the dropdown and input field keep their state and fire their events.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft = 257, TopRight = 260 }

    /// <summary>A text: the string and its look as stored values (concrete here, so blank placeholders can carry it).</summary>
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;

        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public TextAlignmentOptions alignment { get => m_textAlignment; set => m_textAlignment = value; }
        public float alpha { get => color.a; set { Color c = color; c.a = value; color = c; } }

        public void SetText(string sourceText) => text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>The world-space text, drawn by its own renderer.</summary>
    public class TextMeshPro : TMP_Text
    {
        public new Renderer renderer => GetComponent<MeshRenderer>() ?? gameObject.AddComponent<MeshRenderer>();
    }

    /// <summary>A list of options with the chosen index; setting the value shows it and tells the listeners.</summary>
    public class TMP_Dropdown : Selectable
    {
        [System.Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;

            public OptionData() { }
            public OptionData(string text) { m_Text = text; }

            public string text { get => m_Text; set => m_Text = value; }
        }

        [System.Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] TMP_Text m_CaptionText;
        [SerializeField] int m_Value;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public TMP_Text captionText { get => Wired(ref m_CaptionText, "m_CaptionText"); set => m_CaptionText = value; }
        public List<OptionData> options { get => m_Options; set => m_Options = value; }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public int value
        {
            get => m_Value;
            set
            {
                int clamped = Mathf.Clamp(value, 0, options.Count - 1);
                if (clamped == m_Value)
                {
                    return;
                }
                m_Value = clamped;
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        public void RefreshShownValue()
        {
            captionText.text = m_Value >= 0 && m_Value < options.Count ? options[m_Value].text : "";
        }

        /// <summary>Sets and shows the value without telling the listeners.</summary>
        public void SetValueWithoutNotify(int input)
        {
            if (options.Count == 0)
            {
                return;
            }
            m_Value = Mathf.Clamp(input, 0, options.Count - 1);
            RefreshShownValue();
        }

        public void AddOptions(List<OptionData> newOptions)
        {
            options.AddRange(newOptions);
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        /// <summary>Closes the option list; none is ever shown here.</summary>
        public void Hide() { }
    }

    /// <summary>A text field: setting the text tells onValueChanged; whoever ends the edit invokes onEndEdit.</summary>
    public class TMP_InputField : Selectable
    {
        [System.Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [System.Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] TextMeshProUGUI m_Placeholder;
        [SerializeField] string m_Text = "";
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();

        public Graphic placeholder { get => Wired(ref m_Placeholder, "m_Placeholder"); set => m_Placeholder = value as TextMeshProUGUI; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }

        public string text { get => m_Text; set => SetValue(ref m_Text, value ?? "", m_OnValueChanged); }
    }
}
