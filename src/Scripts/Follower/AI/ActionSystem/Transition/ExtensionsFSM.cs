/*
 * Sorts an NPC's nearby follower into a Condition for the state machine by comparing that
 * follower's leader with the NPC's own player instance.
 */
using UnityEngine;

namespace Follower
{
    public static class ExtensionsFSM
    {
        public static Condition GetCondition(this NPC npc)
        {
            FollowerComponent target = npc.NearbyMagnet;

            if (npc != null)
            {
                // The checks run in order and the first match wins. For example, if both sides
                // have followers and the target's leader is level 5 against our level 3, every
                // test fails and TargetPlayerFollowerMore is returned.
                try
                {
                    if (target == null)
                        return Condition.NoTarget;

                    if (target.currentLeader == null)
                        return Condition.TargetFollowerStandalone;

                    if (target.currentLeader == npc.PlayerInstance)
                        return Condition.TargetFollowerSelf;

                    if (npc.PlayerInstance.FollowersCount <= 0)
                        return Condition.PlayerFollowerNo;

                    if (target.currentLeader.FollowersCount <= 0)
                        return Condition.TargetPlayerFollowerNo;

                    if (target.currentLeader.CurrentLevel == npc.PlayerInstance.CurrentLevel)
                        return Condition.TargetPlayerFollowerSame;

                    if (target.currentLeader.CurrentLevel < npc.PlayerInstance.CurrentLevel)
                        return Condition.TargetPlayerFollowerFewer;

                    return Condition.TargetPlayerFollowerMore;
                }
                catch (System.NullReferenceException)
                {
                    // When a reference in the chain is null, Debug.Break pauses the editor and
                    // PlayerFollowerNo is reported.
                    Debug.Break();
                    return Condition.PlayerFollowerNo;
                }
            }
            return Condition.NoTarget;
        }
    }
}
