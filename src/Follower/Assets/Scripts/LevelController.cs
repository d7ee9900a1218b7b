/*
 * Holds a level's spawn areas and rectangular bounds, and redirects NPC targets that fall outside
 * those bounds. InitializeLevel must run first. It splits a total follower count across the
 * follower areas by their percentage weights, caches the boundary object positions and hides every
 * spawnpoint object. AvailablePath then asks GetPositionRelativeToBoundaries which side or corner
 * a target lies beyond. If the target is outside, AvailablePath replaces it with a point one
 * axis-aligned step from the NPC.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Follower
{
	public class LevelController : Five.SceneSingleton<LevelController>
	{
		[System.Serializable]
        public struct PlayerSpawnerPosition
        {
        	public Vector3 center;
        	public float radius;
        }

        [System.Serializable]
        public struct FollowersSpawnerPosition
        {
        	public Vector3 center;
        	public float width;
        	public float height;
        	public int percentage;
        	/// <summary>
        	/// Filled by InitializeLevel rather than in the Inspector.
        	/// </summary>
        	[HideInInspector] public int maxFollowersCount;
        	[HideInInspector] public int currentFollowersCount;
        }

        [System.Serializable]
        public struct ChestSpawnerPosition
        {
        	public Vector3 center;
        	public float radius;
        }
		
		public List<FollowersSpawnerPosition> followersSpawnerPosition;
		public List<PlayerSpawnerPosition> playersSpawnerPosition;
		public List<ChestSpawnerPosition> chestsSpawnerPosition;

		public List<FollowerSpawnpoint> followerSpawnpoint;
		public List<PlayerSpawnpoint> playerSpawnpoint;
		public List<ChestSpawnpoint> chestSpawnpoint;

		/// <summary>
		/// Boundary positions read only by index. The x of entries 0 and 1 gives the lower and
		/// upper x limits, and the z of entry 2 gives the lower z limit. The upper z limit comes
		/// from entry 1 in GetPositionRelativeToBoundaries and from entry 0 in AvailablePath. At
		/// least three entries are needed.
		/// </summary>
		Vector3[] boundaries;
		public GameObject[] boundaryObjects;

		/// <summary>
		/// Each area's share is percentage / totalPercentage of totalFollowersCount, rounded up.
		/// </summary>
		public void InitializeLevel(int totalFollowersCount)
		{
			int totalPercentage = 0;
			for (int i = 0; i < followersSpawnerPosition.Count; i++)
			{
				totalPercentage += followersSpawnerPosition [i].percentage;
			}

			for (int i = 0; i < followersSpawnerPosition.Count; i++)
			{
				// A List indexer returns a struct copy, so each entry is rebuilt and written back
				// whole. For example, weights 50, 30 and 20 with 35 followers give 17.5, 10.5 and
				// 7, which round up to 18, 11 and 7, so rounding can allot more than the total.
				followersSpawnerPosition [i] = new FollowersSpawnerPosition() {
					center = followersSpawnerPosition [i].center,
					width = followersSpawnerPosition [i].width,
					height = followersSpawnerPosition [i].height,
					percentage = followersSpawnerPosition [i].percentage,
					maxFollowersCount = Mathf.CeilToInt ((float)followersSpawnerPosition [i].percentage / totalPercentage * totalFollowersCount),
					currentFollowersCount = 0
				};
			}

			// Positions are copied once here, so moving boundary objects later has no effect until
			// InitializeLevel runs again.
			boundaries = new Vector3 [boundaryObjects.Length];
			for (int i = 0; i < boundaryObjects.Length; i++)
				boundaries[i] = boundaryObjects[i].transform.position;
			for (int i = 0; i < followerSpawnpoint.Count; i++)
				followerSpawnpoint[i].gameObject.SetActive (false);
			for (int i = 0; i < playerSpawnpoint.Count; i++)
				playerSpawnpoint[i].gameObject.SetActive (false);
			for (int i = 0; i < chestSpawnpoint.Count; i++)
				chestSpawnpoint[i].gameObject.SetActive (false);
		}

		public List<FollowersSpawnerPosition> GetFollowersSpawnerPositionSortedPercentage()
		{
			// Returns a new list of struct copies, so edits to it never reach
			// followersSpawnerPosition. OrderByDescending is stable, so equal weights keep their
			// list order.
			return followersSpawnerPosition.OrderByDescending (spawner => spawner.percentage).ToList ();
		}

		public Vector3 AvailablePath (Vector3 targetPosition, Vector3 npcPosition)
		{
			// A target inside the bounds is returned unchanged. Otherwise the NPC moves along
			// exactly one of x or z by the full NPC-to-target distance and keeps its own y; every
			// side and corner case sets exactly one delta.
			Vector3 borderPosition = GetPositionRelativeToBoundaries (targetPosition);

			Vector3 finalDestination = Vector3.zero;
			float deltaX = 0f;
			float deltaZ = 0f;

			float distance = (targetPosition - npcPosition).magnitude;
			if (borderPosition == Vector3.zero)
			{
				return targetPosition;
			}

			// The absolute gap on each axis decides whether to slide along the wall or step away
			// from it.
			float distanceX = (targetPosition.x - npcPosition.x);
			float distanceZ = (targetPosition.z - npcPosition.z);
			distanceX = distanceX < 0 ? -distanceX : distanceX;
			distanceZ = distanceZ < 0 ? -distanceZ : distanceZ;

			// Beyond the left wall, the NPC moves along z toward the target when that stays within
			// the z limits. Otherwise it moves the other way along z, or steps +x when the z gap
			// is at least the x gap. For example, with NPC (0,0,0), target (-20,0,5) and
			// boundaries[0].z of 30, the distance is about 20.6 and the x gap 20 beats 5; since
			// 20.6 < 30, the result is (0,0,20.6).
			if (borderPosition == Vector3.left)
			{
				if (distanceX > distanceZ)
				{
					if (targetPosition.z < npcPosition.z)
					{
						if (npcPosition.z - distance > boundaries[2].z)
							deltaZ = -distance;
						else
							deltaZ = distance;
					}
					else
					{
						if (npcPosition.z + distance < boundaries[0].z)
							deltaZ = distance;
						else
							deltaZ = -distance;
					}
				}
				else
				{
					if (targetPosition.z < npcPosition.z)
					{
						if (npcPosition.z - distance > boundaries[2].z)
							deltaZ = -distance;
						else
							deltaX = distance;
					}
					else
					{
						if (npcPosition.z + distance < boundaries[0].z)
							deltaZ = distance;
						else
							deltaX = distance;
					}
				}
			}
			else if (borderPosition == Vector3.back)
			{
				// Beyond the back (low z) wall, the same rules apply with the axes swapped. The
				// NPC slides along x between boundaries[0].x and boundaries[1].x, and the fallback
				// step is +z.
				if (distanceZ > distanceX)
				{
					if (targetPosition.x < npcPosition.x)
					{
						if (npcPosition.x - distance > boundaries[0].x)
							deltaX = -distance;
						else
							deltaX = distance;
					}
					else
					{
						if (npcPosition.x + distance < boundaries[1].x)
							deltaX = distance;
						else
							deltaX = -distance;
					}
				}
				else
				{
					if (targetPosition.x < npcPosition.x)
					{
						if (npcPosition.x - distance > boundaries[0].x)
							deltaX = -distance;
						else
							deltaZ = distance;
					}
					else
					{
						if (npcPosition.x + distance < boundaries[1].x)
							deltaX = distance;
						else
							deltaZ = distance;
					}
				}

			}
			else if (borderPosition == Vector3.right)
			{
				// Mirrors the left-wall case, with the fallback step going -x.
				if (distanceX > distanceZ)
				{
					if (targetPosition.z < npcPosition.z)
					{
						if (npcPosition.z - distance > boundaries[2].z)
							deltaZ = -distance;
						else
							deltaZ = distance;
					}
					else
					{
						if (npcPosition.z + distance < boundaries[0].z)
							deltaZ = distance;
						else
							deltaZ = -distance;
					}
				}
				else
				{
					if (targetPosition.z < npcPosition.z)
					{
						if (npcPosition.z - distance > boundaries[2].z)
							deltaZ = -distance;
						else
							deltaX = -distance;
					}
					else
					{
						if (npcPosition.z + distance < boundaries[0].z)
							deltaZ = distance;
						else
							deltaX = -distance;
					}
				}
			}
			else if (borderPosition == Vector3.forward)
			{
				// Mirrors the back-wall case, with the fallback step going -z.
				if (distanceZ > distanceX)
				{
					if (targetPosition.x < npcPosition.x)
					{
						if (npcPosition.x - distance > boundaries[0].x)
							deltaX = -distance;
						else
							deltaX = distance;
					}
					else
					{
						if (npcPosition.x + distance < boundaries[1].x)
							deltaX = distance;
						else
							deltaX = -distance;
					}
				}
				else
				{
					if (targetPosition.x < npcPosition.x)
					{
						if (npcPosition.x - distance > boundaries[0].x)
							deltaX = -distance;
						else
							deltaZ = -distance;
					}
					else
					{
						if (npcPosition.x + distance < boundaries[1].x)
							deltaX = distance;
						else
							deltaZ = -distance;
					}
				}
			}
			else if (borderPosition == Vector3.left + Vector3.back)
			{
				// Corners ignore the limits and always point inward. A larger z gap steps along x;
				// otherwise the step is along z.
				if (distanceZ > distanceX)
					deltaX = distance;
				else
					deltaZ = distance;
			}
			else if (borderPosition == Vector3.left + Vector3.forward)
			{
				if (distanceZ > distanceX)
					deltaX = distance;
				else
					deltaZ = -distance;
			}
			else if (borderPosition == Vector3.right + Vector3.back)
			{
				if (distanceZ > distanceX)
					deltaX = -distance;
				else
					deltaZ = distance;
			}
			else if (borderPosition == Vector3.right + Vector3.forward)
			{
				if (distanceZ > distanceX)
					deltaX = -distance;
				else
					deltaZ = -distance;
			}

			finalDestination = npcPosition + (Vector3.right * deltaX + Vector3.forward * deltaZ);
			return finalDestination;
		}

		/// <summary>
		/// Returns -1, 0 or 1 per axis for below, within or above the limits, with y always 0. The
		/// result is therefore Vector3.zero, one of four sides, or a sum of two sides for a corner.
		/// For example, x below boundaries[0].x with z above boundaries[1].z gives (-1,0,1), which
		/// is left + forward.
		/// </summary>
		public Vector3 GetPositionRelativeToBoundaries(Vector3 targetPosition)
		{
			float X = 0;
			float Z = 0;

			//X
			if (targetPosition.x < boundaries[0].x)
				X = -1;
			else if (targetPosition.x > boundaries[1].x)
				X = 1;

			//Z
			if (targetPosition.z > boundaries[1].z)
				Z = 1;
			else if (targetPosition.z < boundaries[2].z)
				Z = -1;

			return new Vector3 (X, 0f, Z);
		}
	}
}
