/*
 * Plain data for one follower: its leader, physics body, collider, collider size and seed.
 */
using UnityEngine;

namespace Follower
{
	public class FollowerComponent : MonoBehaviour
	{
		#region EditorFields
		public Player currentLeader;
		public Rigidbody rb;
		public Collider col;
		public float colliderSize = .4f;
		[HideInInspector]
		public bool isColliderSizeInitialized;
		public float seed;
		#endregion
	}
}
