/*
 * Gives each enabled follower a random idle hop. A countdown timer drops by the frame time, and
 * when it reaches zero it is reset to a random interval and a punch tween plays on the first child
 * transform.
 */
using UnityEngine;
using Unity.Entities;
using DG.Tweening;

namespace Follower
{
	public class FollowerIdleAnimationSystem : ComponentSystem
	{
		protected override void OnUpdate()
		{
			float deltaTime = Time.deltaTime;

			foreach (var entity in GetEntities<Filter>())
			{
				if (!entity.data.systemEnabled)
					continue;

				// The first tick draws a start between 0 and the max so followers do not hop in
				// step.
				if (entity.data.animationTimer == float.MaxValue)
				{
					entity.data.animationTimer = UnityEngine.Random.Range(0, entity.data.maxAnimationTimer);
				}

				entity.data.animationTimer -= deltaTime;

				if (entity.data.animationTimer <= 0)
				{
					entity.data.animationTimer = UnityEngine.Random.Range(entity.data.minAnimationTimer, entity.data.maxAnimationTimer);

					// Created once with auto-kill off so later hops restart the same tween; the
					// component kills it on destroy.
					if (entity.data.tween == null)
						entity.data.tween = entity.transform.GetChild(0).DOPunchPosition(Vector3.up * entity.data.jumpPower, 0.5f, 1).SetAutoKill(false);
					else
						entity.data.tween.Restart();
				}

			}
		}

		public struct Filter
		{
			public FollowerIdleAnimationComponent data;
			public Transform transform;
		}
	}
}
