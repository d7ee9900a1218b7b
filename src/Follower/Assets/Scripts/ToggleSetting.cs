using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Follower
{
	// An on/off switch of a settings panel (the GDPR consents): its button calls Toggle, and the knob
	// slides to the side of the state while the background takes the state's colour.
	public class ToggleSetting : MonoBehaviour
	{
		public RectTransform knob;
		public Image background;
		public float knobOffset = 30f;
		public float animationDuration = 0.15f;
		public Color colorOn = Color.green;
		public Color colorOff = Color.gray;

		public bool IsOn { get; private set; }

		public void Toggle()
		{
			SetState(!IsOn, true);
		}

		public void SetState(bool on, bool animate)
		{
			IsOn = on;

			float x = on ? knobOffset : -knobOffset;
			Color color = on ? colorOn : colorOff;

			knob.DOKill();
			background.DOKill();

			if (animate)
			{
				knob.DOAnchorPosX(x, animationDuration);
				background.DOColor(color, animationDuration);
			}
			else
			{
				knob.anchoredPosition = new Vector2(x, knob.anchoredPosition.y);
				background.color = color;
			}
		}
	}
}
