namespace Follower
{
    // What an FSMState reports to move the FSMSystem to another state.
    public enum Transition
    {
        NullTransition,
        SawFollowerEnemyWeak,
        SawFollowerStandalone,
        SawFollowerEnemyStrong,
        LostFollower
    }
}
