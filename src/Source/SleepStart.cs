/*
 * Puts this object's rigidbody to sleep on Awake, so it stays still until something wakes it.
 */
using UnityEngine;

namespace Follower.Item
{
    [RequireComponent(typeof(Rigidbody))]
    public class SleepStart : MonoBehaviour
    {
        private Rigidbody rb;

        private void Awake()
        {
            if (rb == null)
            {
                rb = GetComponent<Rigidbody>();
                rb.Sleep();
            }
        }
    }
}
