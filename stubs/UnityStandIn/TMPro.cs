// Stand-in for TextMesh Pro (TMP_Text, TextMeshPro): the package cannot be had here; text is only kept.
using System;
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text { get; set; } = "";
        public float fontSize { get; set; } = 36f;
        public Color color { get; set; } = Color.white;

        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            TMP_Text s = (TMP_Text)source;
            text = s.text;
            fontSize = s.fontSize;
            color = s.color;
        }
    }

    public class TextMeshPro : TMP_Text { }
}
