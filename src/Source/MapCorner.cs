/*
 * Tracks a set of corner triggers. Each corner marks itself once a non-bot player enters it. The
 * manager checks them every frame until all are marked, then reports to MissionManager once.
 */
using UnityEngine;

namespace Follower
{
    public class MapCornerManager : MonoBehaviour
    {
        public MapCorner[] mapCorners;

        bool enabledManager = false;

        private void Start()
        {
            enabledManager = true;
        }

        void Update()
        {
            if(enabledManager)
            {
                // Returns at the first unmarked corner, so the report happens only when every
                // corner is hit. An empty array reports on the first frame.
                foreach(var mc in mapCorners)
                {
                    if(!mc.isHitByPlayer)
                    {
                        return;
                    }
                }

                MissionManager.Instance.PlayerReachAllMapCorners();
                enabledManager = false;
            }
        }
    }
    public class MapCorner : MissionItem
    {
        public Collider col;

        protected override void Start()
        {
            base.Start();
            col = GetComponent<Collider>();
        }

        protected virtual void OnTriggerEnter(Collider other)
        {
            if (isEnabled && !hitByPlayer)
            {
                Player p = other.gameObject.GetComponent<Player>();
                if (p != null)
                {
                    // A bot leaves hitByPlayer false, so the corner stays open for a real player.
                    hitByPlayer = !p.IsBot;
                    
                    if (hitByPlayer)
                    {
                        player = p;
                        isEnabled = false;
                        col.enabled = false;
                    }
                }
            }
        }
    }
}
