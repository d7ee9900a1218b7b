/*
 * Drives an NPC's patrol state. Act moves the NPC each call, while Reason reads the NPC's current
 * condition and, for most conditions, requests a transition and re-enables path calculation.
 */
using UnityEngine;
using Follower;

public class PatrolState : FSMState
{
    public PatrolState()
    {
        stateID = StateID.Patrol;
    }

    public override void Act(NPC npc)
    {
        Patrol(npc);
    }

    public override void Reason(NPC npc)
    {
        switch (npc.GetCondition())
        {
            // With no followers seen, the NPC stays in patrol but still re-enables path
            // calculation.
            case Condition.TargetPlayerFollowerNo:
                npc.EnablePathCalculation();
                break;
            case Condition.TargetPlayerFollowerFewer:
                npc.SetTransition(Transition.SawFollowerEnemyWeak);
                npc.EnablePathCalculation();
                break;
            case Condition.TargetPlayerFollowerSame:
                // Equal follower counts leave the state and path calculation untouched.
                break;
            case Condition.TargetFollowerStandalone:
                npc.SetTransition(Transition.SawFollowerStandalone);
                npc.EnablePathCalculation();
                break;
            case Condition.TargetPlayerFollowerMore:

                // Below Hard, an NPC ignores a stronger group led by a bot of higher difficulty
                // and stays in patrol. Hard NPCs always take the transition.
                if (npc.Difficulty != Difficulty.Hard)
                {
                    if (npc.NearbyMagnet.currentLeader.IsBot)
                    {
                        var enemyDifficulty = npc.NearbyMagnet.currentLeader.GetComponent<NPC>().Difficulty;
                        if (npc.Difficulty < enemyDifficulty)
                        {
                            // Do nothing
                            return;
                        }
                    }
                }
                
                npc.SetTransition(Transition.SawFollowerEnemyStrong);
                npc.EnablePathCalculation();
                break;
            default:
                break;
        }
    }

    private void Patrol(NPC npc)
    {
        if (npc == null)
        {
            npc.EnablePathCalculation();
        }
        else
        {
            // With no nearby magnet, a path is requested with a null target before moving.
            if (npc.NearbyMagnet == null)
            {
                npc.GetPath(null);
            }
        }
        npc.GoTo(1f);
    }
}
