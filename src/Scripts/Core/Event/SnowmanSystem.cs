/*
 * Each frame this checks active snowmen against the current player's pickup radius and collects
 * the first one inside it. Collecting advances the Classic snowman mission if it is unfinished,
 * shows a progress popup, hides the snowman, and plays an explosion effect and sound. The mission
 * set, its snowman entry and the game controller are fetched lazily, one per frame. The frame that
 * fetches each one does nothing else.
 */
using UnityEngine;
using Unity.Entities;
using Unity.Mathematics;
using Five;

namespace Follower
{
    public class SnowmanSystem : ComponentSystem
    {
        public struct Filter
        {
            public readonly int Length;
            public ComponentArray<SnowmanComponent> data;
        }

        [Inject] private Filter filter;

        private Follower.GameController gameController;
        private MissionSet missionSet;
        private Mission.Data missionData;

        protected override void OnUpdate()
        {
            if (missionSet == null)
            {
                missionSet = MissionSet.Current;
                return;
            }

            if(missionData == null)
            {
                missionData = missionSet.GetData(Mission.Objective.Collect50SnowmanInClassic);
                return;
            }

            if (gameController == null)
            {
                gameController = SceneSingleton<Follower.GameController>.Instance;
                return;
            }

            for (int i = 0; i < filter.Length; i++)
            {
                // Collected snowmen are deactivated, so the activeSelf check skips them from then
                // on.
                if (filter.data[i] != null && filter.data[i].gameObject.activeSelf)
                {
                    SnowmanComponent component = filter.data[i];
                    Follower.Player player = gameController.CurrentPlayer;
                    float sqrDistance = (component.transform.position - player.transform.position).sqrMagnitude;

                    // Comparing squared values avoids a square root. With a radius of 2 the
                    // threshold is 4, so a snowman 1.5 units away (2.25) is collected. The
                    // distance uses full 3D positions, so height counts.
                    if(sqrDistance < player.CurrentRadius * player.CurrentRadius)
                    {
                        if (!missionSet.IsCompleted(Mission.Objective.Collect50SnowmanInClassic))
                        {
                            MissionSet.Current.Increment(Mission.Objective.Collect50SnowmanInClassic, 1);
                            Singleton<AppController>.Instance.QueueCustomPopup(component.icon, "1 Snowman Collected <br> " + missionData.value + "/" + missionData.target);
                        }
                        
                        // The popup and mission are handled above; hiding the snowman here keeps
                        // it from counting again on later frames.
                        component.gameObject.SetActive(false);

                        GameObject obj = SceneSingleton<Spawner>.Instance.Spawn("snowman_explode");
                        obj.transform.SetParent(SceneSingleton<Follower.GameController>.Instance.transform);
                        obj.transform.position = component.transform.position + (Vector3.up * 1.36f);
                        obj.transform.localScale = Vector3.one;

                        Singleton<AudioManager>.Instance.Play(component.sfxExplode);
                        // Leaving the loop means at most one snowman is collected per frame.
                        break;
                    }
                }
            }
        }
    }
}
