/*
 * Transfers followers between leaders when a leader's detection area reaches them. For each
 * DetectionComponent it walks the colliders that were reported and decides whether its leader may
 * take each follower. On a take it plays a heart or broken-heart effect, adds the follower to the
 * new leader and removes it from the old one. It kills the old leader when that leaves it with
 * none. Mission counters, Classic kill announcements, the holiday event and a haptic pulse are
 * triggered only for non-bot leaders.
 */
using UnityEngine;
using Unity.Entities;
using Unity.Mathematics;
using Five;

namespace Follower
{
    public class MagnetSystem : ComponentSystem
    {
        public struct Filter
        {
            public readonly int Length;
            public ComponentArray<DetectionComponent> detectionData;
            public ComponentArray<Transform> transform;
        }

        [Inject] private Filter filter;

        private readonly float disableTimerNonLeader = 0.1f;
        private readonly float disableTimerLeader = 0.25f;
        private readonly float followerBaseSpeed = 1f;
        private readonly float detectionStep = 125f;

        private bool isDone = true;
        private int lastIndex = 0;


        protected override void OnUpdate()
        {
            for (int i = 0; i < filter.Length; i++)
            {
                if (filter.detectionData[i] == null) continue;

                DetectionComponent component = filter.detectionData[i];
                // Only the first collidersHitAmount entries are current, and a null entry ends the
                // scan early.
                for (int j = 0; j < filter.detectionData[i].collidersHitAmount; j++)
                {
                    Collider c = component.colliders[j];

                    if (c == null) break;
                    FollowerComponent follower = c.GetComponent<FollowerComponent>();

                    if (follower != null)
                    {
                        bool hasLeader = follower.currentLeader != null;
                        bool canTake = false;

                        // An unowned follower can always be taken. An owned one can be taken in
                        // Stay mode, or when the taker's level is strictly higher, so equal levels
                        // never take. Example: in Classic, a level 3 leader touching a follower of
                        // another level 3 leader changes nothing.
                        if (hasLeader)
                        {
                            if (GameController.gameMode == GameController.GameMode.Stay)
                                canTake = true;
                            else if (component.currentLeader.CurrentLevel > follower.currentLeader.CurrentLevel)
                                canTake = true;
                        }
                        else
                        {
                            canTake = true;
                        }

                        // The second test ignores followers this leader already owns.
                        if (canTake && follower.currentLeader != component.currentLeader)
                        {
                            GameObject particle = null;

                            // A heart shows when a human leader takes a free or bot-owned
                            // follower, and a broken heart when a bot takes one from a human.
                            // Other pairings show no effect.
                            if ((follower.currentLeader == null || follower.currentLeader.IsBot) && !filter.detectionData[i].currentLeader.IsBot)
                            {
                                particle = SceneSingleton<Spawner>.Instance.Spawn("heart");
                            }
                            else if (filter.detectionData[i].currentLeader.IsBot && follower.currentLeader != null && !follower.currentLeader.IsBot)
                            {
                                particle = SceneSingleton<Spawner>.Instance.Spawn("broken_heart");
                            }

                            if (particle != null)
                            {
                                particle.transform.SetParent(follower.transform);
                                particle.transform.localPosition = Vector3.up * 1.5f;
                            }

                            // The follower joins the new leader before leaving the old one.
                            // follower.currentLeader still points to the old leader until it is
                            // reassigned below, and the removal and kill steps depend on that
                            // order.
                            component.currentLeader.AddFollower(follower, true);

                            if (hasLeader)
                            {
                                if (!component.currentLeader.IsBot)
                                    SceneSingleton<MissionManager>.Instance.PlayerGetFollowerFromOtherPlayer();

                                follower.currentLeader.RemoveFollower(follower, true);
                                GameFlowController flow = SceneSingleton<GameController>.Instance.GetFlow;

                                // A leader that is still active and has no followers left dies.
                                // killedBy records the taker's name before KillPlayer runs.
                                if(follower.currentLeader.gameObject.activeSelf && follower.currentLeader.FollowersCount <= 0)
                                {
                                    follower.currentLeader.killedBy = component.currentLeader.PlayerName;
                                    component.currentLeader.KillPlayer(follower.currentLeader);
                                    follower.currentLeader.KillPlayer();

                                    if (component != null)
                                    {
                                        component.currentLeader.killCount++;

                                        if (!component.currentLeader.IsBot)
                                        {
                                            string victimName = follower.currentLeader.PlayerName;
                                            int killCount = component.currentLeader.killCount;

                                            // Kill missions, the holiday event and the kill
                                            // announcement apply only in Classic, which is why the
                                            // flow can be cast to ClassicFlowController here.
                                            if (GameController.gameMode == GameController.GameMode.Classic)
                                            {
                                                SceneSingleton<MissionManager>.Instance.PlayerKill();
                                                if (Singleton<HolidayEventController>.Instance != null && Singleton<HolidayEventController>.Instance.IsActive)
                                                    Singleton<HolidayEventController>.Instance.MissionKill(killCount);
                                                ((ClassicFlowController)flow).AnnounceKill(killCount, victimName);
                                            }
                                        }
                                        
                                    }
                                }
                            }

                            if (component != null)
                            {
                                // The follower gets a push of speed 1 toward its new leader and
                                // becomes a solid, non-kinematic body. FollowingPlayerSystem then
                                // steers it by setting its velocity.
                                follower.rb.velocity = (component.currentLeader.transform.position - follower.transform.position).normalized * followerBaseSpeed;
                            }

                            follower.rb.isKinematic = false;
                            follower.col.isTrigger = false;

                            if (component != null)
                            {
                                follower.currentLeader = component.currentLeader;

                                if (!component.currentLeader.IsBot)
                                    SceneSingleton<MissionManager>.Instance.PlayerGetFollower();
                            }

                            if (component != null && !component.currentLeader.IsBot)
                            {
                                Singleton<Albeza.AlbezaController>.Instance.TriggerTaptic(2);
                            }
                        }
                    }
                }
            }
        }
    }
}
