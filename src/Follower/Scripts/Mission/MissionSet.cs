/*
 * Keeps the mission list as a ScriptableObject asset and one static, lazily loaded runtime copy
 * whose progress is saved as JSON in SecurePrefs under "mission_data". Load clones the asset from
 * Resources, then copies each saved mission's value onto the fresh mission with the same id.
 * Missions added to the asset therefore keep their defaults, and saved entries whose id is no
 * longer in the asset are ignored. Increment and SetValue pass to every mission and raise
 * OnMissionCompleted whenever a mission's completion state changes. Lookups by id use
 * missionsDict, which Load fills last; lookups by objective scan the array and stop at the first
 * match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Follower;

namespace Follower {
    [CreateAssetMenu(fileName = "mission", menuName = "Mission Set", order = 0)]
    public sealed class MissionSet : ScriptableObject {

        public class OnMissionCompletedEvent : UnityEvent<Mission> { }

        public const string ResourcesMissionSet = "Missions/mission_set";

        /// <summary>
        /// Static, so listeners attach to one event shared by every instance and every reload.
        /// </summary>
        public static OnMissionCompletedEvent OnMissionCompleted { get; internal set; }

            = new OnMissionCompletedEvent();

        private static MissionSet current;
        private static bool paused;

        public static MissionSet Current {
            get {
                // The first access triggers the load, so callers never see null unless the
                // Resources asset is missing.
                if (current == null) Load();

                return current;
            }
        }

        public static void Load() {
            if (current != null) Destroy(current);

            // Work on a clone so runtime progress never changes the loaded asset itself.
            current = Instantiate(Resources.Load<MissionSet>(ResourcesMissionSet));

            if (current == null) return;

            if (Five.SecurePrefs.HasKey("mission_data")) {
                // A second clone is the target for the JSON overwrite. JsonUtility does not fill
                // the private dictionary, so the loop below rebuilds it from the restored array.
                var savedMissionSet = Instantiate(Resources.Load<MissionSet>(ResourcesMissionSet));
                JsonUtility.FromJsonOverwrite(Five.SecurePrefs.GetString("mission_data"), savedMissionSet);
                for (int i = 0; i < savedMissionSet.missions.Length; i++) {
                    if (!savedMissionSet.missionsDict.ContainsKey(savedMissionSet.missions[i].id)) {
                        savedMissionSet.missionsDict.Add(savedMissionSet.missions[i].id, savedMissionSet.missions[i]);
                    }
                }

                for (int i = 0; i < current.missions.Length; i++) {
                    var mission = current.missions[i];
                    if (savedMissionSet.missionsDict.ContainsKey(mission.id)) {
                        // Only the saved value is carried over; the objective and the target still
                        // come from the fresh asset copy.
                        mission.SetValue(mission.GetData().objective, savedMissionSet.missionsDict[mission.id].GetData().value);

                        mission.Validate();
                    }
                }
            }
            else Save();

            // Runs after the values are restored, so id-based calls such as Skip, IsCompleted(id),
            // GetData(id) and ToString(id) find nothing until Load has finished. When ids repeat,
            // the first mission with that id is kept.
            for (int i = 0; i < current.missions.Length; i++) {
                if (!current.missionsDict.ContainsKey(current.missions[i].id)) {
                    current.missionsDict.Add(current.missions[i].id, current.missions[i]);
                }
            }

        }

        /// <summary>
        /// Nothing saves automatically; progress from Increment or SetValue persists only when Save
        /// is called. Only the public missions array is serialized.
        /// </summary>
        public static void Save() {
            if (current != null)
                Five.SecurePrefs.SetString("mission_data", JsonUtility.ToJson(current));
        }

        /// <summary>
        /// The flag is static and blocks Increment and SetValue, and Skip as well, since Skip goes
        /// through SetValue.
        /// </summary>
        public static void Pause() => paused = true;
        public static void Resume() => paused = false;

        public Mission[] missions;

        private Dictionary<string, Mission> missionsDict = new Dictionary<string, Mission>();


        /// <summary>
        /// Completion is read before and after each mission's update, so the event fires once for
        /// each mission whose IsCompleted changed during this call.
        /// </summary>
        public void Increment(Mission.Objective objective, float value = 1) {
            if (paused) return;

            for (int i = 0; i < missions.Length; i++) {
                var isCompleted = missions[i].IsCompleted;

                missions[i].Increment(objective, value);

                if (isCompleted != missions[i].IsCompleted) OnMissionCompleted.Invoke(missions[i]);
            }

        }

        public void SetValue(Mission.Objective objective, float value) {
            if (paused) return;

            for (int i = 0; i < missions.Length; i++) {
                var isCompleted = missions[i].IsCompleted;

                missions[i].SetValue(objective, value);

                if (isCompleted != missions[i].IsCompleted) OnMissionCompleted.Invoke(missions[i]);
            }

        }

        /// <summary>
        /// The mission is pushed to its target through SetValue, so every other mission sharing
        /// that objective receives the same value. An unknown id does nothing.
        /// </summary>
        public void Skip(string id) {
            Mission mission;
            if (missionsDict.TryGetValue(id, out mission)) {
                var data = mission.GetData();
                SetValue(data.objective, data.target);
            }
        }

        /// <summary>
        /// Returns false both for an unknown id and for any call made before Load has filled the
        /// dictionary.
        /// </summary>
        public bool IsCompleted(string id) {
            Mission mission;
            if (missionsDict.TryGetValue(id, out mission)) {
                return mission.IsCompleted;
            }
            return false;
        }

        public bool IsCompleted(Mission.Objective objective) {
            for (int i = 0; i < missions.Length; i++) {
                if (missions[i].GetData().objective == objective)
                    return missions[i].IsCompleted;
            }
            return false;
        }

        /// <summary>
        /// Continuous missions and completed missions keep their values; only unfinished,
        /// non-continuous missions are reset.
        /// </summary>
        public void ResetMissions() {
            for (int i = 0; i < missions.Length; i++) {
                if (!missions[i].continuous && !missions[i].IsCompleted)
                    missions[i].ResetValue();
            }
        }

        /// <summary>
        /// Unlike SetValue, this resets only the first mission with the objective.
        /// </summary>
        public void ResetMission(Mission.Objective objective) {
            for (int i = 0; i < missions.Length; i++) {
                if (missions[i].GetData().objective == objective) {
                    missions[i].ResetValue();
                    break;
                }
            }

        }

        public bool HasObjective(Mission.Objective objective) {
            for (int i = 0; i < missions.Length; i++) {
                if (missions[i].GetData().objective == objective)
                    return true;
            }
            return false;
        }

        public bool HasMission(string id) {
            for (int i = 0; i < missions.Length; i++) {
                if (missions[i].id == id)
                    return true;
            }
            return false;
        }

        public Mission GetMission(Mission.Objective objective) {
            for (int i = 0; i < missions.Length; i++) {
                var data = missions[i].GetData();
                if (data.objective == objective)
                    return missions[i];

            }
            return null;
        }

        /// <summary>
        /// Returns null when no mission has the objective.
        /// </summary>
        public Mission.Data GetData(Mission.Objective objective) {
            for (int i = 0; i < missions.Length; i++) {
                var data = missions[i].GetData();
                if (data.objective == objective)
                    return data;

            }
            return null;
        }

        public Mission.Data GetData(string id) {
            Mission mission;
            if (missionsDict.TryGetValue(id, out mission)) {
                return mission.GetData();
            }
            return null;
        }

        public string ToString(string id) {
            Mission mission;
            if (missionsDict.TryGetValue(id, out mission)) {
                return mission.ToString();
            }
            return string.Empty;
        }
        /// <summary>
        /// On a miss this overload returns null, while ToString(id) returns an empty string, so
        /// callers must handle both results.
        /// </summary>
        public string ToString(Mission.Objective objective) {
            for (int i = 0; i < missions.Length; i++) {
                var mission = missions[i];
                if (mission.GetData().objective == objective) return mission.ToString();

            }
            return null;
        }

        public string GetMissionId(Mission.Objective objective) {
            for (int i = 0; i < missions.Length; i++) {
                var mission = missions[i];
                if (mission.GetData().objective == objective) return mission.id;
            }

            return null;
        }
    }
}
