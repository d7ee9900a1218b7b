namespace Follower
{
    // A bot's skill. Null is the unset value (a new NPC's field, GameController's default argument);
    // the rest ascend, as ChaseState and PatrolState compare them by order.
    public enum Difficulty
    {
        Null,
        Easy,
        Normal,
        Hard
    }
}
