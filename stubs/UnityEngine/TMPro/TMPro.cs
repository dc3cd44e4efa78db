// Stand-in for TextMesh Pro (TMPro): TMP_Text / TextMeshProUGUI text state, TMP_InputField and TMP_Dropdown with their events.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        private string m_text = "";

        public virtual string text
        {
            get => m_text;
            // Only stores the string; TextMesh Pro's setter also marks the text's mesh and layout
            // dirty so they get rebuilt, which nothing does here.
            set => m_text = value ?? "";
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField]
        private string m_Text = "";
        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField]
        private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public OnChangeEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public SubmitEvent onEndEdit
        {
            get => m_OnEndEdit;
            set => m_OnEndEdit = value;
        }

        public string text
        {
            get => m_Text;
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                m_OnValueChanged.Invoke(m_Text);
            }
        }
    }

    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField]
            private string m_Text;

            public OptionData() { }
            public OptionData(string text) { m_Text = text; }

            public string text
            {
                get => m_Text;
                set => m_Text = value;
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField]
        private RectTransform m_Template;
        [SerializeField]
        private TMP_Text m_CaptionText = null;
        [SerializeField]
        private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField]
        private int m_Value;
        [SerializeField]
        private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public RectTransform template
        {
            get => m_Template;
            set => m_Template = value;
        }

        public List<OptionData> options => m_Options;

        public DropdownEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public int value
        {
            get => m_Value;
            set => Set(value, true);
        }

        public void SetValueWithoutNotify(int input) => Set(input, false);

        private void Set(int v, bool sendCallback)
        {
            if (v == m_Value || m_Options.Count == 0) return;
            m_Value = Mathf.Clamp(v, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }

        private void RefreshShownValue()
        {
            if (m_CaptionText != null)
                m_CaptionText.text = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)].text : "";
        }

        public void AddOptions(List<OptionData> options)
        {
            m_Options.AddRange(options);
            RefreshShownValue();
        }

        public void AddOptions(List<string> options)
        {
            foreach (string o in options) m_Options.Add(new OptionData(o));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }
    }
}
