// Stand-in for Unity's UI Image and RawImage: hold the sprite / fill amount / color the game and DOTween set; nothing is drawn.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        // Unity clamps the fill amount to 0..1.
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }

    /// <summary>
    /// No texture or uvRect here, unlike Unity's RawImage.
    /// </summary>
    public class RawImage : MaskableGraphic
    {
    }
}
