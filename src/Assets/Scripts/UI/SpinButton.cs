/*
 * Spins the wheel four full turns each second, looping forever, with the easing applied on every
 * loop.
 */
using UnityEngine;
using DG.Tweening;

namespace Follower
{
	public class SpinButtonUI : MonoBehaviour
	{
		public RectTransform wheel;

		private void Start()
		{
			wheel.DORotate(Vector3.forward * 360 * 4, 1f, RotateMode.LocalAxisAdd).SetEase(Ease.InOutQuint).SetLoops(-1);
		}
	}
}
