/*
 * Each frame, for every enabled detector, fills its collider array with Movable and OutsideScreen
 * colliders within its radius and stores the hit count.
 */
using UnityEngine;
using Unity.Entities;

namespace Follower
{
	public class DetectionSystem : ComponentSystem
	{
		private readonly int mask = LayerMask.GetMask("Movable", "OutsideScreen");
		protected override void OnUpdate()
		{
			foreach (var entity in GetEntities<Filter>())
			{
				// Disabled detectors keep last frame's colliders and count.
				if (!entity.detectionData.isDetectionEnabled)
					continue;

				entity.detectionData.collidersHitAmount = Physics.OverlapSphereNonAlloc(entity.transform.position, entity.detectionData.detectionRadius, entity.detectionData.colliders, mask);
			}
		}

		public struct Filter
		{
			public DetectionComponent detectionData;
			public Transform transform;
		}
	}
}
