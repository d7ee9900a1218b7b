/*
 * Scatters a fixed batch of snowman copies across circular spawn areas set in the inspector, but
 * only while the event is active and the game mode is Classic. Awake subscribes Initialize to the
 * game controller's OnInitialized event, so spawning waits for that signal. Each spawned object is
 * passed to the controller's instantiated list.
 */
using System.Collections.Generic;
using UnityEngine;
using Five;

namespace Follower
{
    public class EventSnowmanController : EventBase
    {
        public GameObject prefab;
        public List<SnowmanSpawnerPosition> snowmanSpawnpoint;

        [System.Serializable]
        public struct SnowmanSpawnerPosition
        {
            public Vector3 center;
            public float radius;
        }

        private int totalSpawn = 10;

        private void Awake()
        {
            SceneSingleton<Follower.GameController>.Instance.OnInitialized.AddListener(Initialize);
        }

        public void Initialize()
        {
            isActive = EventController.IsEventActive(eventId);

            if (!isActive) return;
            if (SceneSingleton<Follower.GameController>.Instance.CurrentGameMode != Follower.GameController.GameMode.Classic) return;

            // Copying leaves the serialized list untouched. Each pass removes the area it used, so
            // every snowman lands in a different area, and the ten passes need at least ten
            // entries.
            List<SnowmanSpawnerPosition> availableSpawner = new List<SnowmanSpawnerPosition>(snowmanSpawnpoint);

            for (int i = 0; i < totalSpawn; i++)
            {
                int spawnerIndex = Random.Range(0, availableSpawner.Count);

                var snowman = Instantiate(prefab);
                // The random 2D point lies inside a disc of the area's radius; its x and y become
                // world x and z, so height stays at the area center.
                Vector2 randomPosition = Random.insideUnitCircle * availableSpawner[spawnerIndex].radius;
 
                snowman.transform.position = availableSpawner[spawnerIndex].center + new Vector3(randomPosition.x, 0, randomPosition.y);
                snowman.transform.rotation = Quaternion.identity;
                snowman.transform.localScale = Vector3.one * 0.5f;
                snowman.SetActive(true);

                SceneSingleton<Follower.GameController>.Instance.AddToInstantiatedList(snowman);
                availableSpawner.RemoveAt(spawnerIndex);
            }
        }
    }
}
