/*
 * Spawns wanderers at random intervals. Start caches the cosmetic and face lists and picks a first
 * delay, and Update accumulates frame time until that delay passes. SpawnWanderer then places a
 * prefab copy near a random spawner, dresses it, and gives it a target point straight ahead of
 * that spawner.
 */
using DG.Tweening;
using UnityEngine;

namespace Follower
{
    public class WandererManager : MonoBehaviour
    {
        public float minOffsetSpawnPosition = 0.1f;
        public float maxOffsetSpawnPosition = 1f;
        public GameObject[] spawners;

        /// <summary>
        /// Seconds since the last spawn, compared against delaySpawn, which is redrawn between
        /// minDelaySpawn and maxDelaySpawn after every spawn.
        /// </summary>
        private float counterSpawn;
        private float delaySpawn;
        public float minDelaySpawn;
        public float maxDelaySpawn;
        public GameObject wandererPrefab;
        public GameObject wandererContainer;

        private System.Collections.Generic.List<CosmeticsItem> allCosmetics;
        private System.Collections.Generic.List<FaceItems> allFaces;

        // Start is called before the first frame update
        void Start()
        {
            allCosmetics = Cosmetics.GetAllCosmetics();
            allFaces = Cosmetics.GetAllFaces();

            delaySpawn = Random.Range(minDelaySpawn, maxDelaySpawn);
        }

        // Update is called once per frame
        void Update()
        {
            // The spawning frame resets the counter without adding its deltaTime. With delaySpawn
            // 2, a spawn happens on the first frame after more than 2 seconds have built up.
            if (counterSpawn > delaySpawn)
            {
                counterSpawn = 0f;
                delaySpawn = Random.Range(minDelaySpawn, maxDelaySpawn);
                SpawnWanderer();
            }
            else
            {
                counterSpawn += Time.deltaTime;
            }
        }


        private void SpawnWanderer()
        {
            int spawnerIndex = Random.Range(0, spawners.Length);

            var randomPosition = spawners[spawnerIndex].transform.position;
            // The jitter is only along world X, within plus or minus maxOffsetSpawnPosition.
            randomPosition += Vector3.right * Random.Range(-maxOffsetSpawnPosition, maxOffsetSpawnPosition);
            float distance = 41.5f;

            Vector3 direction = Vector3.forward;
            // A spawner yawed exactly 180 degrees sends the wanderer toward -Z, and any other yaw
            // sends it toward +Z.
            if (spawners[spawnerIndex].transform.localEulerAngles.y == 180)
            {
                direction = Vector3.back;
            }
            var targetPosition = randomPosition + (direction * distance);

            GameObject wanderer = Instantiate(wandererPrefab);
            wanderer.SetActive(true);
            wanderer.transform.position = randomPosition;
            wanderer.transform.GetChild(0).rotation = spawners[spawnerIndex].transform.rotation;

            // The integer overload excludes its upper bound, so only indices 0 to 4 are picked,
            // and allCosmetics needs at least five entries.
            int cosmeticIndex = Random.Range(0, 5);
            wanderer.GetComponentInChildren<PlayerMeshUpdater>().UpdateMesh(allCosmetics[cosmeticIndex].id);

            int faceIndex = Random.Range(0, allFaces.Count);
            wanderer.GetComponentInChildren<PlayerFaceUpdater>().UpdateFace(allFaces[faceIndex].id);

            // Each child keeps its current world pitch as its local X rotation, and its local Y
            // and Z are cleared.
            for (int i = 0; i < wanderer.transform.GetChild(0).childCount; i++)
            {
                wanderer.transform.GetChild(0).GetChild(i).localRotation = Quaternion.Euler(wanderer.transform.GetChild(0).GetChild(i).rotation.eulerAngles.x, 0, 0);
            }

            wanderer.GetComponent<Wanderer>().Initialize(targetPosition);
            wanderer.transform.SetParent(wandererContainer.transform);
        }
    }
}
