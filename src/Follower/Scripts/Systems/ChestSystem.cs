/*
 * Each frame, compares every chest's distance with the current player's radius. For the first
 * chest inside that radius it invokes the chest's event, spawns an explosion effect above the
 * chest, plays its sound, queues a popup and triggers haptics, then stops the loop.
 */
using UnityEngine;
using Unity.Entities;
using Albeza;
using Five;

namespace Follower
{
    public class ChestSystem : ComponentSystem
    {
        #region InjectedFilter
        [Inject] Filter filter;
        #endregion
        #region SmallFilter
        public struct Filter
        {
            public readonly int Length;
            public ComponentArray<ChestComponent> data;
        }
        #endregion

        #region PrivateFields

        private GameController gameController;

        #endregion

        #region SystemGeneratedMethods

        protected override void OnUpdate()
        {
            // The first update only caches the GameController and returns, so chests are checked
            // from the next frame on.
            if (gameController == null)
            {
                gameController = SceneSingleton<GameController>.Instance;
                return;
            }

            for (int i = 0; i < filter.Length; i++)
            {
                if (filter.data[i] == null)
                    continue;

                ChestComponent chest = filter.data[i];
                Player playerMain = gameController.CurrentPlayer;
                float sqrMag = (chest.transform.position - playerMain.transform.position).sqrMagnitude;
                // Squared values avoid a square root; e.g. radius 2 gives threshold 4, so a chest
                // 1.5 away (2.25) counts as touched.
                if (sqrMag < playerMain.CurrentRadius * playerMain.CurrentRadius)
                {
                    if (chest.OnCollideWithPlayerEvent != null)
                        chest.OnCollideWithPlayerEvent.Invoke();
                    GameObject go = SceneSingleton<Spawner>.Instance.Spawn("chest_explode");
                    go.transform.SetParent(SceneSingleton<GameController>.Instance.transform);
                    go.transform.position = chest.transform.position + Vector3.up * 1.36f;
                    go.transform.localScale = Vector3.one;
                    Singleton<AudioManager>.Instance.Play(chest.sfxExplode);
                    Singleton<AppController>.Instance.QueueCustomPopup(chest.icon, "GIFT BOX FOUND!");
                    Singleton<AlbezaController>.Instance.TriggerTaptic(2f);
                    // Only one chest is handled per frame; any others in range wait for later
                    // frames.
                    break;
                }
            }

        }

        #endregion
    }
}
