/*
 * A MissionItem wall whose layer and physics follow camera visibility. On screen it uses the
 * "Default" layer and a rigidbody with gravity and collisions. Off screen it moves to
 * "OutsideScreenEnvironment" and its rigidbody becomes kinematic with collisions off. The destroy
 * delay, counter and start time are plain properties over private fields, and the delay defaults
 * to 2.
 */
using UnityEngine;
using Five;
using Follower;

namespace Follower {    
    public class Wall : MissionItem {
        public enum Direction {
            x,y,z
        }

        [HideInInspector]
        public Vector3 startRotation;

        private float startTimeDestroy;
        public float CounterDestroy { get => counterDestroy; set => counterDestroy = value; }
        public float StartTimeDestroy { get => startTimeDestroy; set => startTimeDestroy = value; }
        public float DelayDestroy { get => delayDestroy; set => delayDestroy = value; }

        private float delayDestroy = 2;
        private float counterDestroy;
        public Direction direction = Direction.x;

        protected override void Start() {
            base.Start();
            startRotation = transform.localEulerAngles;

            // Start calls the invisible handler directly, so each wall begins frozen and off the
            // main layer until Unity reports it visible.
            OnBecameInvisible();
        }

        private void OnBecameVisible() {
            gameObject.SetLayerRecursively(LayerMask.NameToLayer("Default"));
            // When rb is null, only the layer changes.
            if (rb != null) {
                rb.useGravity = true;
                rb.isKinematic = false;
                rb.detectCollisions = true;
            }
        }

        private void OnBecameInvisible() {
            gameObject.SetLayerRecursively(LayerMask.NameToLayer("OutsideScreenEnvironment"));
            if (rb != null) {
                rb.useGravity = false;
                rb.isKinematic = true;
                rb.detectCollisions = false;
            }
        }
    }
}
