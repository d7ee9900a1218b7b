/*
 * A labelled marker. Init writes the name and tints both the text and the arrow icon with one
 * color, and ShowSkull and HideSkull switch the skull icon's GameObject on and off.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Follower
{
	public class NavigationUI : MonoBehaviour
	{
		[SerializeField] private Image iconSkull;
		[SerializeField] private TextMeshProUGUI textName;
		[SerializeField] private Image iconArrow;

		private RectTransform rect;
		public RectTransform RectTransform
		{
			get
			{
				// Looks up the RectTransform on first access and caches it, so later reads skip
				// GetComponent.
				if (rect == null)
				{
					rect = GetComponent<RectTransform>();
				}
				return rect;
			}
		}
		
		public void Init(string name, Color color)
		{
			textName.text = name;
			textName.color = color;
			iconArrow.color = color;
		}

		public void ShowSkull()
		{
			iconSkull.gameObject.SetActive(true);
		}
		public void HideSkull()
		{
			iconSkull.gameObject.SetActive(false);
		}
	}
}
