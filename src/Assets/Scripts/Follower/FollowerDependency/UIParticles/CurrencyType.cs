/*
 * Two kinds of currency: coins and experience.
 */
namespace Follower
{
    public enum CurrencyType
    {
        coin,
        experience
    }
}
