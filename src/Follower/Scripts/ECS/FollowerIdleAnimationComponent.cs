/*
 * Idle hop settings and timing state for a follower, read and updated by
 * FollowerIdleAnimationSystem.
 */
using DG.Tweening;

using UnityEngine;

namespace Follower
{
	public class FollowerIdleAnimationComponent : MonoBehaviour
	{
		#region PublicFields

		[HideInInspector] public Tweener tween;
		/// <summary>
		/// float.MaxValue marks the timer as unset; the idle system replaces it with a random
		/// start.
		/// </summary>
		[HideInInspector] public float animationTimer = float.MaxValue;
		#endregion

		#region EditorFields

		public bool systemEnabled = true;
		public float minAnimationTimer;
		public float maxAnimationTimer;
		public float jumpPower = 1.5f;
		#endregion

		/// <summary>
		/// Kills the reusable tween so it does not outlive the object.
		/// </summary>
		private void OnDestroy()
		{
			if (tween != null)
				tween.Kill();
		}
	}
}
