/*
 * Plain data marking an object with the Player it follows.
 */
using UnityEngine;

namespace Follower
{
	public class FollowingPlayerComponent : MonoBehaviour
	{
		public Player player;
	}
}
