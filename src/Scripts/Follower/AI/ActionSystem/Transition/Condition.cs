namespace Follower
{
    // What an NPC sees around its nearest follower (ExtensionsFSM.GetCondition).
    public enum Condition
    {
        NoTarget,
        TargetFollowerStandalone,
        TargetFollowerSelf,
        PlayerFollowerNo,
        TargetPlayerFollowerNo,
        TargetPlayerFollowerSame,
        TargetPlayerFollowerFewer,
        TargetPlayerFollowerMore
    }
}
