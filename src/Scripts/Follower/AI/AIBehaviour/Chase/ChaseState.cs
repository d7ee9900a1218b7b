/*
 * Chase state for the NPC state machine. Act steers the NPC toward its nearby follower on each
 * tick. Reason turns the result of GetCondition into a transition, and each transition it sets is
 * followed by EnablePathCalculation.
 */
using System;
using Follower;

public class ChaseState : FSMState
{
    public ChaseState()
    {
        stateID = StateID.Chase;
    }

    public override void Act(NPC npc)
    {
        Chase(npc);
    }

    public override void Reason(NPC npc)
    {
        Condition cond = npc.GetCondition();

        switch (cond)
        {
            // No target, a target led by us, or a leader with no followers or at our level all end
            // the chase through LostFollower.
            case Condition.NoTarget:
                npc.SetTransition(Transition.LostFollower);
                npc.EnablePathCalculation();
                break;
            case Condition.TargetPlayerFollowerNo:
                npc.SetTransition(Transition.LostFollower);
                npc.EnablePathCalculation();
                break;
            case Condition.TargetPlayerFollowerSame:
                npc.SetTransition(Transition.LostFollower);
                npc.EnablePathCalculation();
                break;
            case Condition.TargetFollowerSelf:
                npc.SetTransition(Transition.LostFollower);
                npc.EnablePathCalculation();
                break;
            case Condition.TargetPlayerFollowerMore:
                // A higher-level leader triggers SawFollowerEnemyStrong, except that a non-Hard
                // NPC facing a bot leader with a higher Difficulty value returns without a
                // transition and keeps chasing.
                if(npc.Difficulty != Difficulty.Hard && npc.NearbyMagnet.currentLeader.IsBot)
                {
                    Difficulty enemyDifficulty = npc.NearbyMagnet.currentLeader.GetComponent<NPC>().Difficulty;
                    if (npc.Difficulty < enemyDifficulty) return;
                }
                npc.SetTransition(Transition.SawFollowerEnemyStrong);
                npc.EnablePathCalculation();
                break;
            // Unlisted conditions leave the state unchanged.
            default:
                break;
        }
    }

    private void Chase(NPC npc)
    {
        if (npc == null || npc.NearbyMagnet == null) return;

        FollowerComponent nearbyFollower = npc.NearbyMagnet;

        // Calculate path to target
        try
        {
            // A null reference here is swallowed, so GoTo still runs even when no path could be
            // computed.
            npc.GetPath(nearbyFollower.transform.position);

        }
        catch (System.NullReferenceException)
        {
        }

        // Move towards target
        npc.GoTo(1f);
    }
}
