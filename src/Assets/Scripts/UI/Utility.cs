/*
 * Extension helpers for UI transitions. Show activates a GameObject and returns the tween
 * unchanged, while Hide deactivates the object once its tween completes. The SetTo methods move an
 * element off-screen or reset its scale, rotation or alpha, and return the prior value so a caller
 * can tween back to it. ConvertTickToDurationString formats a tick count as either a day count or
 * a zero-padded HH:MM:SS clock.
 */
using UnityEngine;
using DG.Tweening;
using System.Text;

namespace Follower
{
	public static class Utility
	{
		public static Tween Show(this GameObject gameObject, Tween tween)
		{
			gameObject.SetActive(true);
			return tween;
		}

		public static Tween Show(this GameObject gameObject, Tween tween, float tweenDelay, float totalTweenDelay)
		{
			gameObject.SetActive(true);
			return tween;
		}

		public static Tween Hide(this GameObject gameObject, Tween tween)
		{
			// The completion callback is attached to the passed tween, and that same tween is
			// returned for chaining.
			return tween.OnComplete(() => 
			{
				gameObject.SetActive(false);
			});
		}

		/// <summary>
		/// Returns the original color with its alpha, then zeroes the alpha and deactivates the
		/// object. Showing it again needs both SetActive(true) and the stored color.
		/// </summary>
		public static Color SetToTransparent(this UnityEngine.UI.Graphic image)
		{
			Color colorBefore = new Color(image.color.r, image.color.g, image.color.b, image.color.a);

			image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
			image.gameObject.SetActive(false);

			return colorBefore;
		}

		/// <summary>
		/// Returns the previous local scale; RankResultUI keeps this value after shrinking a row to
		/// zero.
		/// </summary>
		public static Vector3 SetToZeroScale(this Transform transform)
		{
			Vector3 originalScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
			transform.localScale = Vector3.zero;
			return originalScale;
		}

		/// <summary>
		/// Shifts the element relative to where it is rather than placing it at a fixed point. For
		/// example, with Screen.width at 1080 the world x drops by 3240. The up and down variants
		/// use Screen.height in the same way.
		/// </summary>
		public static Vector3 SetToLeft(this Transform transform)
		{
			Vector3 originalPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
			SetPosition(transform, Vector3.left * Screen.width * 3); 
			return originalPosition;
		}
		
		public static Vector3 SetToRight(this Transform transform)
		{
			Vector3 originalPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
			SetPosition(transform, Vector3.right * Screen.width * 3); 
			return originalPosition;
		}
		
		public static Vector3 SetToTop(this Transform transform)
		{
			Vector3 originalPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
			SetPosition(transform, Vector3.up * Screen.height * 3); 
			return originalPosition;
		}
		
		public static Vector3 SetToBottom(this Transform transform)
		{
			Vector3 originalPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
			SetPosition(transform, Vector3.down * Screen.height * 3); 
			return originalPosition;
		}

		/// <summary>
		/// These variants apply the same offsets to localPosition, so the shift happens in the
		/// parent's space.
		/// </summary>
		public static Vector3 SetToLeftLocal(this Transform transform)
		{
			Vector3 originalPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
			SetLocalPosition(transform, Vector3.left * Screen.width * 3); 
			return originalPosition;
		}
		
		public static Vector3 SetToRightLocal(this Transform transform)
		{
			Vector3 originalPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
			SetLocalPosition(transform, Vector3.right * Screen.width * 3); 
			return originalPosition;
		}
		
		public static Vector3 SetToTopLocal(this Transform transform)
		{
			Vector3 originalPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
			SetLocalPosition(transform, Vector3.up * Screen.height * 3); 
			return originalPosition;
		}
		
		public static Vector3 SetToBottomLocal(this Transform transform)
		{
			Vector3 originalPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
			SetLocalPosition(transform, Vector3.down * Screen.height * 3); 
			return originalPosition;
		}
		
		/// <summary>
		/// These variants offset anchoredPosition. The Vector3 offset and the original value are
		/// converted to Vector2, which drops z.
		/// </summary>
		public static Vector2 SetToLeftAnchored(this RectTransform rectTransform)
		{
			Vector3 originalPosition = new Vector3(rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y, 0);
			SetAnchoredPosition(rectTransform, Vector3.left * Screen.width * 3); 
			return originalPosition;
		}
		
		public static Vector2 SetToRightAnchored(this RectTransform rectTransform)
		{
			Vector3 originalPosition = new Vector3(rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y, 0);
			SetAnchoredPosition(rectTransform, Vector3.right * Screen.width * 3); 
			return originalPosition;
		}
		
		public static Vector2 SetToTopAnchored(this RectTransform rectTransform)
		{
			Vector3 originalPosition = new Vector3(rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y, 0);
			SetAnchoredPosition(rectTransform, Vector3.up * Screen.height * 3); 
			return originalPosition;
		}
		
		public static Vector2 SetToBottomAnchored(this RectTransform rectTransform)
		{
			Vector3 originalPosition = new Vector3(rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y, 0);
			SetAnchoredPosition(rectTransform, Vector3.down * Screen.height * 3); 
			return originalPosition;
		}

		private static void SetPosition(Transform transform, Vector3 modifier)
		{
			transform.position = transform.position + modifier;
		}

		private static void SetLocalPosition(Transform transform, Vector3 modifier)
		{
			transform.localPosition = transform.localPosition + modifier;
		}

		private static void SetAnchoredPosition(RectTransform rectTransform, Vector2 modifier)
		{
			rectTransform.anchoredPosition = rectTransform.anchoredPosition + modifier;
		}

		/// <summary>
		/// Returns the old local rotation and resets it to identity.
		/// </summary>
		public static Quaternion SetToZeroRotation(this Transform transform)
		{
			Quaternion rotationBefore;
			rotationBefore = new Quaternion(transform.localRotation.x, transform.localRotation.y, transform.localRotation.z, transform.localRotation.w);

			transform.localRotation = Quaternion.identity;

			return rotationBefore;
		}

		/// <summary>
		/// Ticks are 100 ns units, so integer division gives whole seconds, and Mathf.Max turns a
		/// negative count into 0 (shown as 00:00:00). For 3,725 seconds: days 0, hours 1, minutes
		/// 2, seconds 5, giving "01:02:05".
		/// </summary>
		public static string ConvertTickToDurationString(long tick)
		{
			var duration = new StringBuilder();
			long lapsedTime = System.Convert.ToInt64(Mathf.Max(0, tick / System.TimeSpan.TicksPerSecond));
			long days = lapsedTime / (24 * 3600);
			long hours = lapsedTime / 3600 % 24;
			long minutes = lapsedTime % 3600 / 60;
			long seconds = lapsedTime % 60;

			// From one full day up, only the day count is shown. For example, 90,000 seconds gives
			// "1 Day(s)" with no time part.
			if (days > 0)
			{
				duration.Append(days);
				duration.Append(" Day(s)");
			}
			else
			{
				// Days are zero in this branch, so hours stay below 24, and each field is padded
				// to two digits.
				if (hours < 10)
				{
					duration.Append("0");
				}
				duration.Append(hours);
				duration.Append(":");

				if (minutes < 10)
				{
					duration.Append("0");
				}
				duration.Append(minutes);
				duration.Append(":");

				if (seconds < 10)
				{
					duration.Append("0");
				}
				duration.Append(seconds);
			}

			return duration.ToString();
		}
	}
}
