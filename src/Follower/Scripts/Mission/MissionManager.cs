/*
 * Turns gameplay events into mission progress on the shared MissionSet and unlocks a cosmetic when
 * a mission completes. Start subscribes QueueReward to the static completion event, and OnDestroy
 * removes it. Each Player method reads the current flow from GameController and checks the flow's
 * runtime type name to decide whether classic-only objectives also advance. Some objectives
 * advance in every mode. All progress goes through MissionSet.Current, which loads the set on
 * first access and ignores increments while paused.
 */
using UnityEngine;
using Five;
using Follower;

namespace Follower {
    public class MissionManager : SceneSingleton<MissionManager> {

        private void Start() {
            MissionSet.OnMissionCompleted.AddListener(QueueReward);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            // The event is static and outlives this scene object, so without this removal a
            // destroyed manager's handler would stay registered and keep being invoked.
            MissionSet.OnMissionCompleted.RemoveListener(QueueReward);
        }

        private void QueueReward(Mission mission) {
            // A mission's id doubles as a cosmetic id, so only missions whose id names an existing
            // cosmetic unlock an item and queue it for the menu.
            if (!Cosmetics.IsCosmeticExist(mission.id)) return;

            AppController.UnlockItem(mission.id);
            MenuController.AddToNewCosmeticQueue(mission.id);
        }

        public void PlayGame() {
            var flow = GameController.Instance.GetFlow;
            // The match is on the exact type name string, so only a flow whose class is named
            // ClassicFlowController counts, not a subclass with another name.
            if (flow.GetType().Name == "ClassicFlowController") {
                MissionSet.Current.Increment(Mission.Objective.Play3TimesInClassicMode, 1);
            }

            MissionSet.Current.Increment(Mission.Objective.Play20Times, 1);
        }

        public void PlayerDestroyWall() {
            var flow = GameController.Instance.GetFlow;
            if (flow.GetType().Name == "ClassicFlowController") {
                MissionSet.Current.Increment(Mission.Objective.Destroy10WallsInClassic, 1);
            }
        }

        public void PlayerHitTree() {
            MissionSet.Current.Increment(Mission.Objective.HitTree50, 1);
            var flow = GameController.Instance.GetFlow;
            if (flow.GetType().Name == "ClassicFlowController") {
            }
        }

        public void PlayerDragChair() {
            var flow = GameController.Instance.GetFlow;
            if (flow.GetType().Name == "ClassicFlowController") {
                MissionSet.Current.Increment(Mission.Objective.GrabChair10InClassic, 1);
            }
        }

        public void PlayerGetFollowerFromOtherPlayer() {
            // Counts in every mode, with no flow check.
            MissionSet.Current.Increment(Mission.Objective.Gather1000FollowersFromOtherPlayer, 1);
        }

        public void PlayerReachAllMapCorners() {

        }

        public void PlayerGetFollower() {
            var flow = GameController.Instance.GetFlow;
            if (flow.GetType().Name == "ClassicFlowController") {
                MissionSet.Current.Increment(Mission.Objective.Reach700FollowersInClassic, 1);
            }
        }

        public void PlayerKill() {
            var flow = GameController.Instance.GetFlow;
            if (flow.GetType().Name == "ClassicFlowController") {
                MissionSet.Current.Increment(Mission.Objective.Get5KillsInClassic, 1);
            }

            // Total eliminations advance on every kill, while the classic-only kill objective
            // needs the classic flow.
            MissionSet.Current.Increment(Mission.Objective.Get50EliminationsInTotal, 1);
        }

        public void PlayerRankFirst() {
            var flow = GameController.Instance.GetFlow;
            if (flow.GetType().Name == "ClassicFlowController") {
                // A single first-place finish in classic advances four objectives at once, so the
                // 1st-place mission and all three win-count missions progress together.
                MissionSet.Current.Increment(Mission.Objective.Reach1stInClassic, 1);
                MissionSet.Current.Increment(Mission.Objective.Get15WinsInClassic, 1);
                MissionSet.Current.Increment(Mission.Objective.Get5WinsInClassic, 1);
                MissionSet.Current.Increment(Mission.Objective.Get25WinsInClassic, 1);
            }
        }
    }
}
