/*
 * Fills one row of a ranking table. It reparents the row, writes the rank, name and score, picks a
 * status icon and applies the given colors. The first Initialize call shrinks the row to zero
 * scale and keeps its prior scale in originalScaleGameObject. The initialized guard makes later
 * calls skip this, so the stored scale is never overwritten with zero.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using Five;

namespace Follower
{
	public class RankResultUI : MonoBehaviour
	{
		public RectTransform itself;
		public Image background;
		public TextMeshProUGUI numberValue;
		public TextMeshProUGUI nameValue;
		public TextMeshProUGUI scoreValue;
		public RectTransform statusWin;
		public RectTransform statusDead;

		public Vector3 originalScaleGameObject;

		protected bool initialized = false;
		protected void Initialize()
		{
			if (initialized)
			{
				return;
			}

			originalScaleGameObject = Utility.SetToZeroScale(itself);

			initialized = true;
		}

		public void Initialize(Transform parent, int rankNumber, int score, string name, bool isDead, Color colorBackground, Color colorText)
		{
			Initialize();
			
			gameObject.transform.SetParent(parent);

			numberValue.text = rankNumber.Format();
			nameValue.text = name;
			scoreValue.text = score.Format();

			// Rank 1 always shows the win icon, even when isDead is true. Other ranks show the
			// dead icon only when isDead is true, and neither icon otherwise.
			if (rankNumber == 1)
			{
				statusWin.gameObject.SetActive(true);
				statusDead.gameObject.SetActive(false);
			}
			else
			{
				if (isDead)
				{
					statusWin.gameObject.SetActive(false);
					statusDead.gameObject.SetActive(true);
				}
				else
				{
					statusWin.gameObject.SetActive(false);
					statusDead.gameObject.SetActive(false);
				}
			}

			background.color = colorBackground;
			numberValue.color = colorText;
			nameValue.color = colorText;
			scoreValue.color = colorText;
		}
	}
}
