/*
 * Base component for mission objects. Start enables the item and caches any Rigidbody, and
 * subclasses track whether the player has hit the item.
 */
using UnityEngine;

namespace Follower
{
    public class MissionItem : MonoBehaviour
    {
        protected bool enabledItem;
        public Rigidbody rb;
        [HideInInspector]
        public bool hitByPlayer;
        public float hitByPlayerDistanceTresholdPercentage;
        [HideInInspector]
        public Player player;

        public bool isEnabled
        {
            get { return enabledItem; }
            set { enabledItem = value; }
        }

        public bool isHitByPlayer
        {
            get { return hitByPlayer; }
        }

        /// <summary>
        /// Overrides must call base.Start, as Chair and MapCorner do. rb is null when there is no
        /// Rigidbody.
        /// </summary>
        protected virtual void Start()
        {
            enabledItem = true;
            rb = GetComponent<Rigidbody>();
        }
    }
}
