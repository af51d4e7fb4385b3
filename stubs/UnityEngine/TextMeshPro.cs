// Stand-in for TextMeshPro (com.unity.textmeshpro: namespace TMPro), written for this project from how its
// scripts call it; not TextMeshPro's code. Texts hold their string and colour; the dropdown and input field
// raise onValueChanged when their value really changes.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        string content = "";
        public virtual string text { get => content; set => content = value ?? ""; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options = new List<OptionData>();
        /// <summary>The text showing the chosen option (the host wires it; may be null).</summary>
        public TMP_Text captionText;
        int current;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        /// <summary>Clamped to the options; a real change shows the option and raises onValueChanged.</summary>
        public int value
        {
            get => current;
            set
            {
                int v = Math.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (v == current) return;
                current = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            current = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<string> texts)
        {
            foreach (string t in texts) options.Add(new OptionData(t));
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (captionText) captionText.text = current >= 0 && current < options.Count ? options[current].text : "";
        }
    }

    public class TMP_InputField : Selectable
    {
        string content = "";
        /// <summary>The text showing the field's contents (the host wires it; may be null).</summary>
        public TMP_Text textComponent;
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();

        /// <summary>null counts as ""; a real change raises onValueChanged.</summary>
        public string text
        {
            get => content;
            set
            {
                string v = value ?? "";
                if (v == content) return;
                content = v;
                if (textComponent) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
