// Stand-in for Unity's Graphic and MaskableGraphic: the base of drawable UI elements; here just a color (white by default) on a RectTransform (required, as in Unity); nothing is drawn.
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        // Unity returns the RectTransform's rect (pixel-snapped on a pixel-perfect canvas).
        public virtual Rect GetPixelAdjustedRect()
        {
            var rt = rectTransform;
            return rt != null ? rt.rect : new Rect(0f, 0f, 100f, 100f);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
