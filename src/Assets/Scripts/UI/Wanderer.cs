/*
 * Walks a Rigidbody along a NavMesh path to a target at a speed of 5. The object destroys itself
 * when it reaches the last corner or when no usable path exists.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Follower
{
	public class Wanderer : MonoBehaviour
	{
		private NavMeshPath path;
		private int pathIndex;
		private Rigidbody rb;
		public GameObject[] clothMeshes;

		public void Initialize(Vector3 targetPosition)
		{
			path = new NavMeshPath();
			rb = GetComponent<Rigidbody>();

			pathIndex = -1;
			NavMesh.CalculatePath(transform.position, targetPosition, NavMesh.AllAreas, path);
			// Corner 0 is the start position, so walking begins at corner 1. A positive index also
			// lets Update move the object.
			pathIndex = 1;
			if (path.corners.Length < 2)
				Destroy(gameObject);
		}

		void Update()
		{
			if (pathIndex > 0)
			{
				GoTo(1f);
			}
		}

		public void GoTo(float magnitudeTreshold)
		{
			Vector3 movementDirection = Vector3.zero;
			Quaternion rotationDirection = Quaternion.identity;

			if (path.corners.Length > 0 && pathIndex < path.corners.Length)
			{
				float distance = (path.corners[pathIndex] - transform.position).sqrMagnitude;
				// Squared distances are compared, which avoids a square root.
				if (distance < magnitudeTreshold * magnitudeTreshold)
				{
					pathIndex++;

					if (pathIndex >= path.corners.Length)
					{
						pathIndex = 0;
						Destroy(gameObject);
					}
				}

				if (pathIndex < path.corners.Length)
				{
					movementDirection = (path.corners[pathIndex] - transform.position).normalized;
					rb.velocity = movementDirection * 5f;
				}
			}
		}
	}
}
