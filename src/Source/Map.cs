/*
 * Keeps the game's fixed list of maps and each map's ownership state. Init must run first: it
 * fills allMaps, taking map_1's scene name from RemoteVars and fixed names for the rest, then
 * indexes the maps by id in mapDict. The unlock, equip and lookup calls check that index, so an
 * unknown id is ignored. Ownership lives in SecurePrefs keys built from Global prefixes plus the
 * id, and icons load lazily from Resources and are then cached.
 */
using Five;
using Follower;
using Albeza;
using System.Collections.Generic;
using UnityEngine;

namespace Follower
{
    public static class Map
    {
        /// <summary>
        /// Filled only by Init; until then every id-based check finds nothing.
        /// </summary>
        private static Dictionary<string, MapItem> mapDict = new Dictionary<string, MapItem>();
        private static Dictionary<string, Sprite> mapIconDict = new Dictionary<string, Sprite>();

        public static List<MapItem> allMaps;

        private const string PathMapIcon = "MapsIcon/";

        /// <summary>
        /// Run this once. A second call would pass ids already in mapDict to Dictionary.Add, which
        /// throws.
        /// </summary>
        public static void Init()
        {
            allMaps = new List<MapItem>();


            // map_1's scene name is read from RemoteVars once, at Init, so later remote changes
            // are not seen.
            allMaps.Add(new MapItem { 
                id = "map_1", mapName = "School", 
                mapSceneName = RemoteVars.Get<string>("map_1", "scene_name"), 
                price = 0, isIAPItem = false, isFullNavMesh = false });

            allMaps.Add(new MapItem
            {
                id = "map_2",
                mapName = "Shopping Mall",
                mapSceneName = "Level2",
                price = 0,
                isIAPItem = false,
                isFullNavMesh = false
            });

            allMaps.Add(new MapItem
            {
                id = "map_3",
                mapName = "Winter Carnival",
                mapSceneName = "Level3",
                price = 0,
                isIAPItem = false,
                isFullNavMesh = false
            }) ;

            allMaps.Add(new MapItem
            {
                id = "map_4",
                mapName = "City",
                mapSceneName = "Level4",
                price = 0,
                isIAPItem = false,
                isFullNavMesh = true
            });

            PutArrayToDictionary(allMaps, mapDict);
        }

        /// <summary>
        /// Keys each item by its id. A duplicate id throws ArgumentException from Dictionary.Add.
        /// </summary>
        private static void PutArrayToDictionary<T>(List<T> ts, Dictionary<string, T> dict) where T : MapBase
        {
            for (int i = 0; i < ts.Count; i++)
            {
                dict.Add(ts[i].id, ts[i]);
            }
        }

        public static List<MapItem> GetAllMaps()
        {
            // Returns a new list, so callers can reorder or remove entries without touching
            // allMaps. The MapItem objects themselves are shared.
            return new List<MapItem>(allMaps);
        }

        public static Sprite GetMapIcon(string id)
        {
            // Misses are not cached, so an id with no icon asset retries Resources.Load on every
            // call and returns null each time.
            if (mapIconDict.ContainsKey(id))
            {
                return mapIconDict[id];
            }
            else
            {
                var sprite = Resources.Load<Sprite>(PathMapIcon + id);
                if (sprite != null)
                {
                    mapIconDict.Add(id, sprite);
                }
                return sprite;
            }
        }

        /// <summary>
        /// An unknown id returns before either step. Saving right after the write sends the new
        /// ownership out at once.
        /// </summary>
        public static void UnlockMap(string id)
        {

            if (!mapDict.ContainsKey(id))
            {
                return;
            }

            SecurePrefs.SetBool(Global.UserOwnedMap + id, true);
            Singleton<AlbezaController>.Instance.SaveProgress();
        }

        public static void EquipMap(string id)
        {
            if (!mapDict.ContainsKey(id))
            {
                return;
            }

            // Clears the new flag and stores the scene name. The id itself is not saved, but
            // GetMapId can recover it from the scene name.
            SecurePrefs.SetBool(Global.UserOwnedNewAndNotEquipped + id, false);
            SecurePrefs.SetString(Global.UserMapSceneName, mapDict[id].mapSceneName);
        }

        #region extension

        public static bool IsMapUsingFullNavMesh(string id)
        {
            if (!mapDict.ContainsKey(id))
            {
                return false;
            }

            return mapDict[id].isFullNavMesh;
        }

        /// <summary>
        /// Linear search by scene name. The first match wins, and string.Empty means no map uses
        /// that scene.
        /// </summary>
        public static string GetMapId(string mapSceneName)
        {
            for (int i = 0; i < allMaps.Count; i++)
            {
                var item = allMaps[i];

                if (item.mapSceneName == mapSceneName)
                {
                    return item.id;
                }
            }

            return string.Empty;
        }
        #endregion
    }

    public class MapBase
    {
        public string id;
        public string mapSceneName;
        public string mapName;
        public long price;
        public bool isIAPItem;
        public bool isFullNavMesh;

        /// <summary>
        /// The base versions report false; MapItem overrides them with live lookups.
        /// </summary>
        public virtual bool isMission()
        {
            return false;
        }

        public virtual bool isUnlocked()
        {
            return false;
        }

        public virtual bool isNewAndNotEquipped()
        {
            return false;
        }
    }

    public class MapItem : MapBase
    {
        public override bool isMission()
        {
            return MissionSet.Current.HasMission(id);
        }

        public override bool isUnlocked()
        {
            return SecurePrefs.GetBool(Global.UserOwnedMap + id);
        }

        public override bool isNewAndNotEquipped()
        {
            return SecurePrefs.GetBool(Global.UserOwnedNewAndNotEquipped + id);
        }
    }

}
