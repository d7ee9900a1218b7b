using UnityEngine;

namespace Follower
{
    // Short for a coroutine's pause: yield return Wait.For(seconds).
    public static class Wait
    {
        public static WaitForSeconds For(float seconds)
        {
            return new WaitForSeconds(seconds);
        }
    }
}
