/*
 * Registers an entity component system whose per-frame update does nothing.
 */
using UnityEngine;
using Unity.Jobs;
using Unity.Collections;
using Unity.Mathematics;
using Unity.Entities;
using Five;

namespace Follower
{
    public class FollowingSystem : ComponentSystem
    {
        protected override void OnUpdate()
        {
        }
    }
}
