// Stand-in for UnityEngine.UI (Text, Canvas, CanvasGroup, layout): Unity cannot be had here; text is
// laid out with a fixed width per character (0.6 * fontSize) and a line height of fontSize.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public struct UILineInfo
    {
        public int startCharIdx;
    }

    public class TextGenerator
    {
        public IList<UILineInfo> lines { get; internal set; } = new List<UILineInfo>();
        public int lineCount { get { return lines.Count; } }
        public UILineInfo[] GetLinesArray() { UILineInfo[] a = new UILineInfo[lines.Count]; lines.CopyTo(a, 0); return a; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            CanvasGroup s = (CanvasGroup)source;
            alpha = s.alpha;
        }
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform ?? gameObject.AddComponent<RectTransform>(); }
        }

        internal override void CopyFrom(Component source, Func<object, object> remap) { color = ((Graphic)source).color; }
    }

    public class Text : Graphic
    {
        public const float Char_Width_Per_Size = 0.6f;
        static readonly Regex s_Tag = new Regex(@"</?(color|b|i|size|material|quad)(=[^>]*)?>");

        public Text() { color = new Color(0.196f, 0.196f, 0.196f, 1f); }

        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;

        float CharWidth { get { return Char_Width_Per_Size * fontSize; } }

        // Rich-text tags take no room; their characters still count in the indices, as in Unity.
        bool[] Visible(string s)
        {
            bool[] visible = new bool[s.Length];
            for (int i = 0; i < s.Length; i++) visible[i] = true;
            foreach (Match m in s_Tag.Matches(s)) for (int i = m.Index; i < m.Index + m.Length; i++) visible[i] = false;
            return visible;
        }

        // Word wrapping against the rect's width: a line breaks after the last space that fits, or
        // mid-word when a word alone is too long, and at each '\n'.
        public TextGenerator cachedTextGenerator
        {
            get
            {
                string s = text ?? "";
                bool[] visible = Visible(s);
                int maxChars = Math.Max(1, (int)Math.Floor(rectTransform.sizeDelta.x / CharWidth + 1e-4));
                List<UILineInfo> lines = new List<UILineInfo>();
                int start = 0, count = 0, lastBreak = -1;
                for (int i = 0; i < s.Length; i++)
                {
                    if (s[i] == '\n')
                    {
                        AddLine(lines, start);
                        start = i + 1; count = 0; lastBreak = -1;
                        continue;
                    }
                    if (!visible[i]) continue;
                    if (s[i] == ' ') { count++; lastBreak = i + 1; continue; }
                    if (count + 1 > maxChars && count > 0)
                    {
                        int next = lastBreak > start ? lastBreak : i;
                        AddLine(lines, start);
                        start = next; lastBreak = -1;
                        count = 0;
                        for (int j = start; j < i; j++) if (visible[j]) count++;
                    }
                    count++;
                }
                AddLine(lines, start);
                return new TextGenerator { lines = lines };
            }
        }

        void AddLine(List<UILineInfo> lines, int start)
        {
            lines.Add(new UILineInfo { startCharIdx = start });
        }

        // Unity's preferred width is the text's width without wrapping.
        public float preferredWidth
        {
            get
            {
                string s = text ?? "";
                bool[] visible = Visible(s);
                int longest = 0, count = 0;
                for (int i = 0; i < s.Length; i++)
                {
                    if (s[i] == '\n') { count = 0; continue; }
                    if (visible[i]) longest = Math.Max(longest, ++count);
                }
                return longest * CharWidth;
            }
        }
        public float preferredHeight { get { return cachedTextGenerator.lineCount * fontSize; } }

        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            base.CopyFrom(source, remap);
            Text s = (Text)source;
            text = s.text;
            font = s.font;
            fontSize = s.fontSize;
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// An empty body here, whereas Unity rebuilds the layout of the given rect and its children
        /// at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }

    public static class LayoutUtility
    {
        /// <summary>
        /// Only a Text component counts here and anything else gives 0, whereas Unity's
        /// LayoutUtility takes the preferred size from every layout element on the rect, such as
        /// LayoutElement or layout groups, by priority.
        /// </summary>
        public static float GetPreferredWidth(RectTransform rect) { Text t = rect.GetComponent<Text>(); return t == null ? 0f : t.preferredWidth; }
        public static float GetPreferredHeight(RectTransform rect) { Text t = rect.GetComponent<Text>(); return t == null ? 0f : t.preferredHeight; }
    }
}
