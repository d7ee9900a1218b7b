// Stand-in for DOTween Pro's TextMesh Pro shortcuts: DOFade and DOColor on TMP_Text (TextMeshProUGUI, TextMeshPro).
using DG.Tweening.Core;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensionsTMPText
    {
        /// <summary>Fades the alpha of the text's colour (its RGB is left as it is).</summary>
        public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.color.a,
                v => { var c = target.color; target.color = new Color(c.r, c.g, c.b, v); },
                endValue, duration, Lerp.Float);
        }

        public static Tweener DOColor(this TMP_Text target, Color endValue, float duration)
        {
            return new ValueTweener<Color>(target, () => target.color, v => target.color = v, endValue, duration, Lerp.Col);
        }
    }
}
