/*
 * A state-machine state in which an NPC flees. On each tick, Act steers it away from its nearby
 * magnet, and Reason reads the NPC's condition to pick a way out. TargetPlayerFollowerFewer leads
 * to SawFollowerEnemyWeak, TargetFollowerStandalone leads to SawFollowerStandalone, and the other
 * listed conditions lead to LostFollower. Any other condition lets chance and difficulty decide.
 */
using UnityEngine;
using Follower;

public class RunawayState : FSMState
{
    private Player thisPlayer;
    private Player otherPlayer;

    public RunawayState()
    {
        stateID = StateID.Runaway;
    }

    public override void Act(NPC npc)
    {
        Runaway(npc);
    }

    public override void Reason(NPC npc)
    {
        // Every branch leading to LostFollower or SawFollowerStandalone also turns path
        // calculation back on; SawFollowerEnemyWeak does not.
        switch (npc.GetCondition())
        {
            case Condition.NoTarget:
                npc.SetTransition(Transition.LostFollower);
                npc.EnablePathCalculation();
                break;
            case Condition.PlayerFollowerNo:
                npc.SetTransition(Transition.LostFollower);
                npc.EnablePathCalculation();
                break;
            case Condition.TargetPlayerFollowerNo:
                npc.SetTransition(Transition.LostFollower);
                npc.EnablePathCalculation();
                break;
            case Condition.TargetPlayerFollowerFewer:
                npc.SetTransition(Transition.SawFollowerEnemyWeak);
                break;
            case Condition.TargetPlayerFollowerSame:
                npc.SetTransition(Transition.LostFollower);
                npc.EnablePathCalculation();
                break;
            case Condition.TargetFollowerSelf:
                npc.SetTransition(Transition.LostFollower);
                npc.EnablePathCalculation();
                break;
            case Condition.TargetFollowerStandalone:
                npc.SetTransition(Transition.SawFollowerStandalone);
                npc.EnablePathCalculation();
                break;
            default:
                // Random.Range with ints excludes the upper bound, so num runs from 0 to 99. Easy
                // gives up on 0 to 39, a 40 percent chance per check; Normal gives up on 0 to 9;
                // Hard keeps fleeing.
                var num = Random.Range(0, 100);
                switch (npc.Difficulty)
                {
                    case Difficulty.Easy:
                        if (num < 40)
                        {
                            npc.SetTransition(Transition.LostFollower);
                            npc.EnablePathCalculation();
                            return;
                        }
                        break;
                    case Difficulty.Normal:
                        if (num < 10)
                        {
                            npc.SetTransition(Transition.LostFollower);
                            npc.EnablePathCalculation();
                            return;
                        }
                        break;
                    case Difficulty.Hard:
                        break;
                }
                break;
        }
    }

    private void Runaway(NPC npc)
    {
        // A new flee path is computed only when there is a target to flee from; otherwise GoTo
        // runs without one.
        if (npc.GetCondition() != Condition.NoTarget &&
            npc.GetCondition() != Condition.TargetFollowerStandalone)
        {
            //get opposite direction
            var targetDir = npc.NearbyMagnet.transform.position - npc.transform.position;
            // Reversing the vector mirrors the magnet through the NPC. With the NPC at (0,0,0) and
            // the magnet at (2,0,1), the goal is (-2,0,-1), as far away as the magnet.
            var awayDir = targetDir * -1;

            npc.GetPath(npc.transform.position + awayDir);
        }
        npc.GoTo(1f);
    }
}
