/*
 * Plain detection data: a leader, a radius and an enable flag, plus a fixed ten-slot collider
 * buffer and its hit count.
 */
using UnityEngine;

namespace Follower
{
	public class DetectionComponent : MonoBehaviour
	{
		#region PublicFields

		public int collidersHitAmount;
		public Collider[] colliders = new Collider[10];
		#endregion

		#region EditorFields

		public Player currentLeader;
		public float detectionRadius;
		public bool isDetectionEnabled;
		#endregion
	}
}
