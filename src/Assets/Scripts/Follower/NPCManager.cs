/*
 * Registers NPCs and, once only, gives each a spawn target before starting it through
 * InitialStart. An NPC with an npcTargets entry at its registration index uses that index into the
 * spawner positions. Every other NPC gets a random entry from the sorted spawner list, in a range
 * chosen by its difficulty.
 */
using System.Collections.Generic;
using UnityEngine;

using Five;

namespace Follower
{
    public class NPCManager : SceneSingleton<NPCManager>
    {
        List<NPC> npcs;

        /// <summary>
        /// Indexed by NPC registration order; each value indexes followersSpawnerPosition.
        /// </summary>
        public int[] npcTargets;

        public void Initialize()
        {
            npcs = new List<NPC>();
        }

        /// <summary>
        /// Creates the list when it does not exist yet, so registering works whether or not Awake
        /// has run.
        /// </summary>
        public void AddNPC(NPC npc)
        {
            if (npcs == null)
            {
                Initialize();
            }
            npcs.Add(npc);
        }

        protected override void Awake()
        {
            base.Awake();

            Initialize();
        }

        bool doneSetup;
        public void Setup()
        {
            if (doneSetup)
            {
                return;
            }

            var followerSpawnerPosition = SceneSingleton<LevelController>.Instance.followersSpawnerPosition;
            var followerSpawnerSortedPercentage = SceneSingleton<LevelController>.Instance.GetFollowersSpawnerPositionSortedPercentage();
            for (int i = 0; i < npcs.Count; i++)
            {
                NPC npc = npcs[i];

                if (npc != null)
                {
                    // For Hard, the index falls in the first tenth of the sorted list; Easy uses
                    // count/5 up to the end, and Normal uses count/10 up to the end. With 50
                    // spawners, Hard picks 0–4, Normal 5–49 and Easy 10–49.
                    if (npcTargets.Length <= i)
                    {
                        int spawnerCount = followerSpawnerPosition.Count; 
                        int spawnerIndex = Random.Range(0, spawnerCount / 10);
                        switch (npc.Difficulty)
                        {
                            case Difficulty.Easy:
                                spawnerIndex = Random.Range(spawnerCount / 5, spawnerCount);
                                break;
                            case Difficulty.Normal:
                                spawnerIndex = Random.Range(spawnerCount / 10, spawnerCount);
                                break;
                        }

                        npc.TargetSpawnPosition = followerSpawnerSortedPercentage[spawnerIndex].center;
                    }
                    else
                    {
                        npc.TargetSpawnPosition = followerSpawnerPosition[npcTargets[i]].center;
                    }
                    npc.InitialStart();
                }
            }
            // Later calls return immediately, so NPCs added after this point never get a target.
            doneSetup = true;
        }

        void Update()
        {

        }
    }
}
