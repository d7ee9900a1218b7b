/*
 * Slides a leaderboard row in and out horizontally with DOTween. It fills the row with rank, score
 * and name, and uses the background colour to tell real players apart from bots.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Five;

namespace Follower
{
	public class RankUI : MonoBehaviour
	{
		public RectTransform rect;
		public Image background;
		public TextMeshProUGUI textValue;

		public Color defaultColor;
		public Color playerColor;

		private bool isShowing, isInitialized;
		public bool IsShowing
		{
			get
			{
				return isShowing;
			}
			set
			{
				isShowing = value;
			}
		}

		private float hideXPos;
		private float showXPos;

		/// <summary>
		/// Runs once. It records the starting x as the shown position and the x one width further
		/// right as the hidden one, so it has to run while the row sits in its shown place.
		/// </summary>
		public void Initialize()
		{
			if (isInitialized)
			{
				return;
			}

			isInitialized = true;

			hideXPos = rect.anchoredPosition.x + rect.sizeDelta.x;
			showXPos = rect.anchoredPosition.x;
		}

		public void Set(int rankNumber, int score, string name, bool isBot, Color color)
		{
			textValue.text = rankNumber + " - " + score.Format() + " - " + name;
			textValue.color = color;
			background.color = isBot ? defaultColor : playerColor;
		}

		public void Show(bool force)
		{
			isShowing = true;
			rect.DOKill();

			if (!gameObject.activeSelf)
			{
				gameObject.SetActive(true);
			}

			if (force)
			{
				rect.anchoredPosition = new Vector2(showXPos, rect.anchoredPosition.y);
			}
			else
			{
				rect.DOAnchorPosX(showXPos, 0.25f).SetEase(Ease.OutBack, 0.9f);
			}
		}

		public void Hide(bool force, bool disableAfterCompletion = false)
		{
			isShowing = false;

			float duration = force ? 0f : 0.25f;

			// A forced hide is still a zero-length tween, so disabling happens in the same
			// completion callback either way.
			rect.DOAnchorPosX(hideXPos, duration).SetEase(Ease.InBack, 0.9f).OnComplete(() =>
			{
				if (disableAfterCompletion)
				{
					rect.gameObject.SetActive(false);
				}
			});
		}
	}
}
