namespace Follower
{
    // The states an NPC's FSMSystem can be in.
    public enum StateID
    {
        NullStateID,
        Patrol,
        Chase,
        Runaway
    }
}
