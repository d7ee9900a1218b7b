/*
 * Moves each player's followers toward slots arranged in rings around that player. For every
 * FollowingPlayerComponent it copies follower positions, velocities, seeds and collider flags into
 * temporary native arrays, and computes one target slot per follower. It then runs CalculateJob in
 * parallel and waits for it. Unless the mode is Stay, it writes the resulting velocities and
 * collider states back to the followers. The arrays are fields, but they are allocated and
 * disposed again for every player on every frame.
 */
using UnityEngine;
using Unity.Jobs;
using Unity.Collections;
using Unity.Mathematics;
using Unity.Entities;
using Five;

namespace Follower
{
    public class FollowingPlayerSystem : ComponentSystem
    {
        public struct Filter
        {
            public readonly int Length;
            public ComponentArray<FollowingPlayerComponent> data;
        }

        [Inject] private Filter filter;
        private NativeArray<float2> followersVelocity;
        private NativeArray<float2> followersPosition;
        private NativeArray<float> followersSeed;
        private NativeArray<float2> targetsPosition;
        private NativeArray<int> isColliderEnabled;
        private CalculateJob calculateJob;
        private JobHandle jobHandle;
        /// <summary>
        /// The job compares this with half the follower-to-slot distance, so colliders switch off
        /// once a follower is 6 or more units from its slot.
        /// </summary>
        private readonly float maxDistanceBetweenPlayerAndFollower = 3;

        protected override void OnUpdate()
        {
            for (int i = 0; i < filter.Length; i++)
            {
                int requiredLength = filter.data[i].player.FollowersList.Count;

                if (requiredLength <= 0) continue;

                // TempJob memory must be released within a few frames; it is disposed at the end
                // of this same iteration.
                followersPosition = new NativeArray<float2>(requiredLength, Allocator.TempJob);
                followersVelocity = new NativeArray<float2>(requiredLength, Allocator.TempJob);
                targetsPosition = new NativeArray<float2>(requiredLength, Allocator.TempJob);
                followersSeed = new NativeArray<float>(requiredLength, Allocator.TempJob);
                isColliderEnabled = new NativeArray<int>(requiredLength, Allocator.TempJob);

                float angleOffset = 0;
                // Slots fill outward in rings. The first ring has 11 slots at radius 0.7, and each
                // later ring adds 8 slots and 0.4 radius: ring two holds 19 at 1.1, ring three 27
                // at 1.5. The twelfth follower (f = 11) takes the first slot of ring two.
                float circleEdges = 11;
                int currentEdges = 0;
                float angleDiff = (Mathf.PI * 2) / circleEdges;
                float radiusMultiplier = 0.7f;

                for (int f = 0; f < filter.data[i].player.FollowersList.Count; f++)
                {
                    float randomX = UnityEngine.Random.Range(-0.1f, 0.1f);
                    float randomZ = UnityEngine.Random.Range(-0.1f, 0.1f);

                    // Sine drives x and cosine drives z, so angle 0 points along +z from the
                    // player. angleOffset is never reset, but a full ring adds exactly 2π, so
                    // every ring starts at the same heading. The ±0.1 jitter keeps followers from
                    // stacking exactly.
                    float2 target = new float2(filter.data[i].player.transform.position.x + Mathf.Sin(angleOffset) * radiusMultiplier + randomX,
                        filter.data[i].player.transform.position.z + Mathf.Cos(angleOffset) * radiusMultiplier + randomZ);

                    targetsPosition[f] = target;

                    // follower
                    FollowerComponent follower = filter.data[i].player.FollowersList[f];
                    followersPosition[f] = new float2(follower.transform.position.x, follower.transform.position.z);
                    followersVelocity[f] = new float2(follower.rb.velocity.x, follower.rb.velocity.z);
                    followersSeed[f] = follower.seed;
                    isColliderEnabled[f] = follower.col.enabled ? 1 : 0;
                    angleOffset += angleDiff;

                    currentEdges++;

                    if (currentEdges >= circleEdges)
                    {
                        radiusMultiplier += 0.4f;
                        currentEdges = 0;
                        circleEdges += 8;
                        angleDiff = (Mathf.PI * 2) / circleEdges;
                    }
                }

                calculateJob = new CalculateJob
                {
                    followersPosition = followersPosition,
                    targetsPosition = targetsPosition,
                    followersSeed = followersSeed,
                    followersVelocity = followersVelocity,
                    followerBaseSpeed = SceneSingleton<GameController>.Instance.FollowerBaseSpeed,
                    isColliderEnabled = isColliderEnabled,
                    maxDistanceBetweenPlayerAndFollower = maxDistanceBetweenPlayerAndFollower
                };

                // Work is split into batches of 64 indices. Complete blocks until every Execute
                // has run, so the results can be read on the main thread just below.
                jobHandle = calculateJob.Schedule(requiredLength, 64);
                jobHandle.Complete();


                // Update
                if (Follower.GameController.gameMode != Follower.GameController.GameMode.Stay)
                {
                    // In Stay mode the job still runs, but nothing is written back to the
                    // followers.
                    for (int f = 0; f < filter.data[i].player.FollowersList.Count; f++)
                    {
                        FollowerComponent follower = filter.data[i].player.FollowersList[f];

                        // Kinematic bodies ignore velocity, so they are moved by one frame's
                        // displacement with Translate, which by default uses the follower's local
                        // axes.
                        if (follower.rb.isKinematic)
                        {
                            Vector3 velocity = new Vector3(calculateJob.followersVelocity[f].x, 0, calculateJob.followersVelocity[f].y) * Time.deltaTime;
                            follower.transform.Translate(velocity);
                        }
                        else
                        {
                            // Job vectors hold only x and z, so vertical velocity is set to 0.
                            follower.rb.velocity = new Vector3(calculateJob.followersVelocity[f].x, 0, calculateJob.followersVelocity[f].y);
                        }
                        follower.col.enabled = calculateJob.isColliderEnabled[f] == 1;

                        // Only yaw is taken from the player's direction; the body keeps its own x
                        // and z tilt. A zero direction has no valid look rotation, hence the
                        // check.
                        Transform bodyTransform = follower.transform.GetChild(0);
                        if (bodyTransform != null && filter.data[i].player.CurrentDirection != Vector3.zero)
                        {
                            Quaternion lookRot = Quaternion.LookRotation(filter.data[i].player.CurrentDirection, Vector3.up);
                            bodyTransform.rotation = Quaternion.Euler(bodyTransform.eulerAngles.x, lookRot.eulerAngles.y, bodyTransform.eulerAngles.z);
                        }
                    }
                }

                followersPosition.Dispose();
                followersVelocity.Dispose();
                followersSeed.Dispose();
                targetsPosition.Dispose();
                isColliderEnabled.Dispose();
            }
        }

#pragma warning disable 0649
        private struct CalculateJob : IJobParallelFor
        {
            [ReadOnly] public NativeArray<float2> followersPosition;
            [ReadOnly] public NativeArray<float2> targetsPosition;
            [ReadOnly] public NativeArray<float> followersSeed;
            [ReadOnly] public float followerBaseSpeed;
            [ReadOnly] public float maxDistanceBetweenPlayerAndFollower;
            public NativeArray<int> isColliderEnabled;

            public NativeArray<float2> followersVelocity;

            /// <summary>
            /// Example: a follower 4 units from its slot gives distMag 2. With seed 1 and base
            /// speed 1, the velocity gains 2 toward the slot, and then the whole velocity is scaled
            /// by 0.8, so it decays each frame without new pull.
            /// </summary>
            public void Execute(int i)
            {
                float2 dir = targetsPosition[i] - followersPosition[i];
                float distMag = math.length(dir) * 0.5f;

                if (distMag >= maxDistanceBetweenPlayerAndFollower)
                    isColliderEnabled[i] = 0;
                else
                    isColliderEnabled[i] = 1;

                // Within 0.1 units of the slot (half-distance under 0.05), no pull is added and
                // only the damping acts.
                if (distMag < 0.05f)
                    distMag = 0;

                float maxDistanceDelta = followersSeed[i] * followerBaseSpeed;
                float2 distance = math.normalize(dir) * distMag;
                followersVelocity[i] += new float2(distance.x * maxDistanceDelta, distance.y * maxDistanceDelta);
                followersVelocity[i] *= 0.8f;
            }
        }
#pragma warning restore 0649
    }
}
