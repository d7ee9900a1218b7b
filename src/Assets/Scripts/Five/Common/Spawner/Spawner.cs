/*
 * Keeps one queue of inactive copies per entry id. Awake fills each queue with the entry's preload
 * count, and UnSpawn puts copies back. Spawn takes the first live copy from the id's queue, or
 * makes a new one through Create, which also records the copy's id so that UnSpawn can find the
 * right queue later. Copies are created under, and returned to, the spawner's own transform.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Five
{
    // A pool of objects by name: Spawn(id) hands out an active copy of that entry's prefab,
    // UnSpawn(go) deactivates it and keeps it for the next Spawn of the same id.
    public class Spawner : SceneSingleton<Spawner>
    {
        [System.Serializable]
        public class Entry
        {
            public string id;
            public GameObject prefab;
            /// <summary>
            /// The number of inactive copies made in Awake, before any Spawn.
            /// </summary>
            public int preload;
        }

        public List<Entry> entries = new List<Entry>();

        private Dictionary<string, Entry> entryById = new Dictionary<string, Entry>();
        private Dictionary<string, Queue<GameObject>> pool = new Dictionary<string, Queue<GameObject>>();
        /// <summary>
        /// Which entry made each copy. Only copies in this map are pooled by UnSpawn.
        /// </summary>
        private Dictionary<GameObject, string> idOf = new Dictionary<GameObject, string>();

        protected override void Awake()
        {
            base.Awake();

            for (int i = 0; i < entries.Count; i++)
            {
                Entry entry = entries[i];
                // If two entries share an id, the later one replaces the earlier one's entry and
                // starts a fresh queue for that id.
                entryById[entry.id] = entry;
                pool[entry.id] = new Queue<GameObject>();

                for (int j = 0; j < entry.preload; j++)
                {
                    GameObject go = Create(entry);
                    go.SetActive(false);
                    pool[entry.id].Enqueue(go);
                }
            }
        }

        public GameObject Spawn(string id)
        {
            Entry entry;
            // An unknown id is logged as an error and yields null, so callers must check the
            // result.
            if (!entryById.TryGetValue(id, out entry))
            {
                Debug.LogError("Spawner has no entry \"" + id + "\"");
                return null;
            }

            GameObject go = null;
            Queue<GameObject> queue = pool[id];
            // Destroyed copies compare equal to null in Unity, so they are dropped until a live
            // copy or an empty queue is reached.
            while (go == null && queue.Count > 0)
            {
                // a copy left under an object that was destroyed is gone with it
                go = queue.Dequeue();
            }

            // An empty pool never fails: it grows by one new copy.
            if (go == null)
                go = Create(entry);

            go.SetActive(true);
            return go;
        }

        public void UnSpawn(GameObject go)
        {
            string id;
            // An object this spawner did not make is destroyed rather than pooled.
            if (!idOf.TryGetValue(go, out id))
            {
                Destroy(go);
                return;
            }

            go.SetActive(false);
            // Passing false keeps the local values rather than the world pose, and the copy is
            // back under the spawner.
            go.transform.SetParent(transform, false);
            pool[id].Enqueue(go);
        }

        private GameObject Create(Entry entry)
        {
            GameObject go = Instantiate(entry.prefab, transform);
            // Instantiate would otherwise append "(Clone)" to the name.
            go.name = entry.prefab.name;
            idOf[go] = entry.id;
            return go;
        }
    }
}
