// Stand-in for TextMesh Pro: texts, input fields, dropdowns and link lookup, with the members the code calls.
// No renderer. Layout rule for pointer lookups: a text is one line whose visible characters (tags removed) each take one
// unit of width, starting at the text's RectTransform.anchoredPosition.x; a pointer at x hits the character with index
// floor(x - anchoredPosition.x), whatever its y.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028
    }

    public interface ITextPreprocessor
    {
        string PreprocessText(string text);
    }

    public struct TMP_LinkInfo
    {
        internal string id, linkText;
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;
        public string GetLinkID() => id;
        public string GetLinkText() => linkText;
    }

    public class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
        public int linkCount;
        /// <summary>The visible characters, tags removed.</summary>
        public string parsedText = "";
    }

    public class TMP_Text : MaskableGraphic
    {
        static readonly Regex Tag = new Regex("<(/?)([a-zA-Z]+)(?:\\s*=\\s*\"?([^\">]*)\"?)?[^>]*>");
        string m_text = "";

        public ITextPreprocessor textPreprocessor { get; set; }
        public TMP_TextInfo textInfo { get; private set; } = new TMP_TextInfo();
        public bool richText { get; set; } = true;
        public bool enableWordWrapping { get; set; } = true;
        public float lineSpacing { get; set; }
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;

        /// <summary>The text as set; textInfo holds it parsed after the preprocessor ran.</summary>
        public virtual string text
        {
            get => m_text;
            set
            {
                if (m_text == value) return;
                m_text = value;
                Parse();
            }
        }

        public override void SetAllDirty() => Parse();

        void Parse()
        {
            var source = m_text ?? "";
            if (textPreprocessor != null) source = textPreprocessor.PreprocessText(source) ?? "";
            var info = new TMP_TextInfo();
            var visible = new StringBuilder();
            var links = new List<TMP_LinkInfo>();
            var open = new Stack<TMP_LinkInfo>();
            int at = 0;
            foreach (Match m in richText ? Tag.Matches(source) : (IEnumerable<Match>)Array.Empty<Match>())
            {
                visible.Append(source, at, m.Index - at);
                at = m.Index + m.Length;
                if (!m.Groups[2].Value.Equals("link", StringComparison.OrdinalIgnoreCase)) continue;
                if (m.Groups[1].Value == "")
                    open.Push(new TMP_LinkInfo { id = m.Groups[3].Value, linkTextfirstCharacterIndex = visible.Length });
                else if (open.Count > 0)
                {
                    var link = open.Pop();
                    link.linkTextLength = visible.Length - link.linkTextfirstCharacterIndex;
                    link.linkText = visible.ToString(link.linkTextfirstCharacterIndex, link.linkTextLength);
                    links.Add(link);
                }
            }
            visible.Append(source, at, source.Length - at);
            info.parsedText = visible.ToString();
            info.linkInfo = links.OrderBy(l => l.linkTextfirstCharacterIndex).ToArray();
            info.linkCount = info.linkInfo.Length;
            textInfo = info;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public static class TMP_TextUtilities
    {
        /// <summary>The index in textInfo.linkInfo of the link under the position (layout rule at the top), or -1.</summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            float origin = text.rectTransform != null ? text.rectTransform.anchoredPosition.x : 0f;
            int index = (int)Math.Floor(position.x - origin);
            var links = text.textInfo.linkInfo;
            for (int i = 0; i < links.Length; i++)
                if (index >= links[i].linkTextfirstCharacterIndex && index < links[i].linkTextfirstCharacterIndex + links[i].linkTextLength)
                    return i;
            return -1;
        }
    }

    public class TMP_InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public class OnChangeEvent : UnityEvent<string> { }

        string m_text = "";
        ContentType m_contentType;

        public TMP_Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public RectTransform textViewport { get; set; }
        public InputType inputType { get; set; }
        public bool readOnly { get; set; }
        public bool richText { get; set; } = true;
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        /// <summary>As in TMP, Password makes the input a password input and the others a standard one.</summary>
        public ContentType contentType
        {
            get => m_contentType;
            set
            {
                m_contentType = value;
                inputType = value == ContentType.Password ? InputType.Password : InputType.Standard;
            }
        }

        /// <summary>Fires onValueChanged only when the value changes.</summary>
        public string text
        {
            get => m_text;
            set
            {
                value ??= "";
                if (m_text == value) return;
                m_text = value;
                ForceLabelUpdate();
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>The label shows the text (masked for a password input); the placeholder shows while it is empty.</summary>
        public void ForceLabelUpdate()
        {
            if (textComponent != null)
                textComponent.text = inputType == InputType.Password ? new string('*', m_text.Length) : m_text;
            if (placeholder != null) placeholder.enabled = m_text.Length == 0;
        }
    }

    public class TMP_Dropdown : Selectable, IPointerClickHandler
    {
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) => this.text = text;
        }

        public class DropdownEvent : UnityEvent<int> { }

        int m_value;
        GameObject list;

        public List<OptionData> options { get; set; } = new List<OptionData>();
        public RectTransform template { get; set; }
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        /// <summary>Fires onValueChanged only when the value changes.</summary>
        public int value
        {
            get => m_value;
            set
            {
                value = Math.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (m_value == value) return;
                m_value = value;
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            m_value = 0;
        }

        public void AddOptions(List<string> texts)
        {
            options.AddRange(texts.Select(t => new OptionData(t)));
        }

        public void RefreshShownValue()
        {
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) Show();
        }

        /// <summary>As TMP does: clones the template as "Dropdown List" beside it, and in it clones the item row (the
        /// first Toggle of the template, which stays inactive as the first child) once per option, labelled with the
        /// option's text by the row's first TMP_Text.</summary>
        public void Show()
        {
            if (list != null || template == null || !IsActive()) return;
            list = Object.Instantiate(template.gameObject, template.parent);
            list.name = "Dropdown List";
            list.SetActive(true);
            var item = list.GetComponentInChildren<Toggle>(true);
            for (int i = 0; i < options.Count; i++)
            {
                var row = Object.Instantiate(item.gameObject, item.transform.parent);
                row.name = "Item " + i + ": " + options[i].text;
                row.SetActive(true);
                var label = row.GetComponentInChildren<TMP_Text>(true);
                if (label != null) label.text = options[i].text;
                var toggle = row.GetComponent<Toggle>();
                toggle.isOn = i == m_value;
                toggle.onValueChanged.AddListener(_ => OnSelectItem(toggle));
            }
            item.gameObject.SetActive(false);
        }

        void OnSelectItem(Toggle toggle)
        {
            value = toggle.transform.GetSiblingIndex() - 1;
            Hide();
        }

        public void Hide()
        {
            if (list != null) Object.Destroy(list);
            list = null;
            Select();
        }
    }
}
