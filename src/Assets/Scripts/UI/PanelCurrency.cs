/*
 * Shared state for currency panels: a pending amount, an image and the last shown value.
 * Subclasses override GetCurrentValue, which returns 0 here.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Follower
{
	public class PanelCurrency : MonoBehaviour
	{
		[HideInInspector] public long valueToBeAdded;
		[HideInInspector] public Image image;
		[HideInInspector] public long lastValue = -1;

		protected virtual long GetCurrentValue() { return 0; }
	}
}
