// Stand-in for TextMesh Pro's TMP_Text, TextMeshProUGUI and TextMeshPro: the text, color/alpha and size the game sets; no mesh is built.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected float m_fontSize = 36f;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public float alpha
        {
            get { return color.a; }
            set { var c = color; c.a = value; color = c; }
        }

        public void ForceMeshUpdate() { }

        // With no RectTransform, guess the text's extent from its length and font size.
        public override Rect GetPixelAdjustedRect()
        {
            var rt = rectTransform;
            if (rt != null) return rt.rect;
            int chars = string.IsNullOrEmpty(m_text) ? 1 : m_text.Length;
            return new Rect(0f, 0f, chars * m_fontSize * 0.6f, m_fontSize * 1.2f);
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    // The world-space text: drawn by a MeshRenderer in Unity, whose sorting order it exposes.
    public class TextMeshPro : TMP_Text
    {
        [SerializeField] private int m_sortingOrder;

        public int sortingOrder
        {
            get { return m_sortingOrder; }
            set { m_sortingOrder = value; }
        }
    }
}
