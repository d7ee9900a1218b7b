/*
 * A mission item whose layer and physics follow its visibility: seen by any camera, it joins the
 * default layer with a live rigidbody; unseen, it goes kinematic on the off-screen environment
 * layer.
 */
using Five;
using Follower;
using UnityEngine;

namespace Follower
{
    public class Chair : MissionItem
    {
        [HideInInspector]
        public float hitByPlayerTimer = 0;
        public float hitByPlayerTimerTreshold = 3;

        protected override void Start()
        {
            // Runs first so rb is cached before the off-screen state below reads it.
            base.Start();
            OnBecameInvisible();
        }

        private void OnBecameVisible()
        {
            gameObject.SetLayerRecursively(LayerMask.NameToLayer(Global.MaskDefault));

            if(rb != null)
            {
                rb.useGravity = true;
                rb.isKinematic = false;
                rb.detectCollisions = true;
            }
        }

        private void OnBecameInvisible()
        {
            gameObject.SetLayerRecursively(LayerMask.NameToLayer(Global.MaskOutsideScreenEnvironment));

            if (rb != null)
            {
                rb.useGravity = false;
                rb.isKinematic = true;
                rb.detectCollisions = false;
            }
        }
    }
}
