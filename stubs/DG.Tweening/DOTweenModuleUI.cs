// Stand-in for DOTween's UI module: fades and colours on CanvasGroup and Graphic (Image, RawImage, texts),
// Image.DOFillAmount, Slider.DOValue and the RectTransform anchored-position/size shortcuts.
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Each shortcut here returns a plain Tweener, whereas DOTween's UI module returns TweenerCore
    /// typed by its plugin options, so option calls such as SetOptions can't be chained on these
    /// results.
    /// </summary>
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.alpha, v => target.alpha = v, endValue, duration, Lerp.Float);
        }

        /// <summary>Fades the alpha of the graphic's colour (its RGB is left as it is).</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.color.a,
                v => { var c = target.color; target.color = new Color(c.r, c.g, c.b, v); },
                endValue, duration, Lerp.Float);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new ValueTweener<Color>(target, () => target.color, v => target.color = v, endValue, duration, Lerp.Col);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            if (endValue > 1f) endValue = 1f;
            else if (endValue < 0f) endValue = 0f;
            return new ValueTweener<float>(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration, Lerp.Float);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<float>(target, () => target.value, ShortcutExtensions.SnapF(v => target.value = v, snapping),
                endValue, duration, Lerp.Float);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector2>(target, () => target.anchoredPosition,
                ShortcutExtensions.SnapV2(v => target.anchoredPosition = v, snapping), endValue, duration, Lerp.V2);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector2>(target, () => target.anchoredPosition,
                ShortcutExtensions.SnapV2(v => target.anchoredPosition = v, snapping), default(Vector2), duration, Lerp.V2,
                s => new Vector2(endValue, s.y));
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector2>(target, () => target.anchoredPosition,
                ShortcutExtensions.SnapV2(v => target.anchoredPosition = v, snapping), default(Vector2), duration, Lerp.V2,
                s => new Vector2(s.x, endValue));
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector2>(target, () => target.sizeDelta,
                ShortcutExtensions.SnapV2(v => target.sizeDelta = v, snapping), endValue, duration, Lerp.V2);
        }
    }
}
