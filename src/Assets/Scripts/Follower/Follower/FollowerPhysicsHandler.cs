/*
 * Toggles a parent hierarchy between live physics and a parked state as this renderer enters or
 * leaves any camera's view. Visible restores the Default layer and a simulated Rigidbody;
 * invisible moves everything to OutsideScreenEnvironment and freezes the body.
 */
using UnityEngine;

using Five;

namespace Follower
{
    [RequireComponent(typeof(MeshRenderer))]
    public class PhysicsHandlerChild : MonoBehaviour
    {
        public GameObject parent;

        public Rigidbody rb;

        public void Initialize(GameObject parent, Rigidbody rigidbody)
        {
            this.parent = parent;
            rb = rigidbody;
        }

        private void OnBecameVisible()
        {
            parent.SetLayerRecursively(LayerMask.NameToLayer("Default"));

            // rb may be null, in which case only the layer switches.
            if (rb != null)
            {
                rb.useGravity = true;
                rb.isKinematic = false;
                rb.detectCollisions = true;
            }
        }

        private void OnBecameInvisible()
        {
            parent.SetLayerRecursively(LayerMask.NameToLayer("OutsideScreenEnvironment"));

            if (rb != null)
            {
                rb.useGravity = false;
                rb.isKinematic = true;
                rb.detectCollisions = false;
            }
        }

    }

}
