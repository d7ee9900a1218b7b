// Stand-in for DOTween's Audio module: AudioMixer.DOSetFloat animates an exposed mixer parameter.
using DG.Tweening.Core;
using UnityEngine.Audio;

namespace DG.Tweening
{
    public static class DOTweenModuleAudio
    {
        public static Tweener DOSetFloat(this AudioMixer target, string floatName, float endValue, float duration)
        {
            return new ValueTweener<float>(target,
                () => { float current; target.GetFloat(floatName, out current); return current; },
                v => target.SetFloat(floatName, v), endValue, duration, Lerp.Float);
        }
    }
}
