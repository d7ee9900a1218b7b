/*
 * Turns a follower's idle animation on while it is visible and off while it is not, and moves its
 * whole root hierarchy to the "Movable" or "OutsideScreen" layer. Start applies the off-screen
 * state first.
 */
using UnityEngine;
using Five;

namespace Follower {
    public class FollowerController : MonoBehaviour
	{
		public FollowerIdleAnimationComponent idleComponent;
		public Rigidbody rb;

		void Start()
        {
			idleComponent = GetComponentInParent<FollowerIdleAnimationComponent>();
			rb = GetComponentInParent<Rigidbody>();

			OnBecameInvisible();
		}

		void OnBecameVisible()
        {
			if (idleComponent != null)
			{
				idleComponent.systemEnabled = true;
			}

			transform.root.gameObject.SetLayerRecursively(LayerMask.NameToLayer("Movable"));
		}

		private void OnBecameInvisible()
        {
			if (idleComponent != null)
			{
				idleComponent.systemEnabled = false;
			}

			transform.root.gameObject.SetLayerRecursively(LayerMask.NameToLayer("OutsideScreen"));
		}
	}
}
