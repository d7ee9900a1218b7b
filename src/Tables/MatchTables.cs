/*
 * Builds the match's scenes and prefabs in code. Register maps scene names to builders in
 * EngineLoop.Scenes and resource paths to builders in EngineLoop.Prefabs. Scene builders create
 * their objects directly, while prefab builders return a root GameObject. The static tables near
 * the top (effects, player levels, camera steps, kill texts) are read by several builders by
 * index, so their parallel arrays must stay the same length. Links go either through public fields
 * or through Set, which takes the target field's name as a string. A renamed field in
 * GameFlowController, Player, CameraController or NavigationUI therefore has to be renamed in
 * those string arguments as well.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Five;
using Follower.Item;
using TMPro;
using Unity.Entities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Follower
{
    // The match, in place of Unity's scene and prefab files: the Game scene and its controllers, the maps of Map.cs,
    // the Chest and result screens, the game-mode prefabs with their HUD, and the player, follower, chest and effect
    // prefabs. Each builds the objects, their components and the values and links the match needs; every other
    // serialized field gets a blank placeholder.
    public static partial class SceneTable
    {
        static partial void RegisterMatchScenes()
        {
            // All of the match's registration happens in MatchTables.Register.
            MatchTables.Register();
        }

        private static class MatchTables
        {
            // Inspector prefab references of the match (assets outside Resources in the Unity project).
            private const string PrefabChest = "Prefabs/Chest";
            private const string PrefabSnowman = "Prefabs/Snowman";
            private const string PrefabNavigation = "Prefabs/UI/Navigation";
            private const string PrefabRankResult = "Prefabs/UI/RankResult";
            private const string PrefabEffects = "Prefabs/Effects/";

            // The Spawner's ids (Player.cs, ChestSystem.cs, MagnetSystem.cs, SnowmanSystem.cs) and how long each effect lives.
            private static readonly string[] EffectIds = { "dead", "dead_emote", "levelup", "chest_explode", "heart", "broken_heart", "snowman_explode" };
            /// <summary>
            /// Read in parallel with EffectIds by index, in Register and in BuildGame's Spawner
            /// entries. Index 4 pairs "heart" with 1 second, so both arrays must keep the same
            /// order and length.
            /// </summary>
            private static readonly float[] EffectDurations = { 1.5f, 2f, 1.5f, 2f, 1f, 1f, 2f };

            // Player levels: followers needed, circle radius, body scale and mass (at most one per player_speed/level value).
            private static readonly int[] LevelFollowers = { 0, 5, 15, 30, 50, 80, 120, 170, 230, 300, 400, 550 };
            /// <summary>
            /// Indexed together with LevelFollowers in BuildPlayer; index 0 (radius 2) also seeds
            /// the radius drawer and the detection radius.
            /// </summary>
            private static readonly float[] LevelRadius = { 2f, 2.4f, 2.8f, 3.2f, 3.7f, 4.2f, 4.8f, 5.4f, 6.1f, 6.8f, 7.6f, 8.5f };
            /// <summary>
            /// Scales from 1 at level 0 up to 2.05 at level 11, one entry for each LevelFollowers
            /// entry.
            /// </summary>
            private static readonly float[] LevelScale = { 1f, 1.08f, 1.16f, 1.25f, 1.35f, 1.45f, 1.55f, 1.65f, 1.75f, 1.85f, 1.95f, 2.05f };

            // Camera zoom steps: the follower count at which each player_camera/zoom_distance value applies.
            private static readonly int[] CameraZoomFollowers = { 0, 10, 25, 50, 80, 120, 170, 230, 300, 400, 550, 700 };

            /// <summary>
            /// Each game mode receives a copy of this array, made in KillAnnouncement.
            /// </summary>
            private static readonly string[] KillAnnouncements =
            {
                "ELIMINATION!", "DOUBLE KILL!", "TRIPLE KILL!", "QUADRA KILL!", "PENTA KILL!",
                "RAMPAGE!", "UNSTOPPABLE!", "GODLIKE!", "LEGENDARY!", "BEYOND LEGENDARY!"
            };

            public static void Register()
            {
                // The scene builders go in under scene names; the map entries below share BuildMap
                // with different arguments.
                EngineLoop.Scenes["Game"] = BuildGame;
                EngineLoop.Scenes["Chest"] = BuildChest;
                EngineLoop.Scenes[Global.SceneResultClassic] = BuildResultClassic;
                EngineLoop.Scenes["ResultSolo"] = BuildResultSolo;

                // The maps of Map.cs: map_1 is named by the remote settings, the others by their scene names.
                string map1 = RemoteVars.Get<string>("map_1", "scene_name");
                // Level1 is always registered, so the School map stays reachable by that name
                // whatever the remote value holds.
                EngineLoop.Scenes["Level1"] = () => BuildMap("School", 50f, 0, false);
                // An alias for the remote name builds the same School map. An empty name, or
                // "Level1" itself, adds no second key.
                if (!string.IsNullOrEmpty(map1) && map1 != "Level1")
                    EngineLoop.Scenes[map1] = () => BuildMap("School", 50f, 0, false);
                EngineLoop.Scenes["Level2"] = () => BuildMap("Shopping Mall", 50f, 1, false);
                // Only Winter Carnival passes true, which renames the trees to pine trees and adds
                // the snowman places.
                EngineLoop.Scenes["Level3"] = () => BuildMap("Winter Carnival", 50f, 2, true);
                // City is the one larger map: half 55 puts its edges at ±55 instead of ±50, and
                // every place below scales with it.
                EngineLoop.Scenes["Level4"] = () => BuildMap("City", 55f, 3, false);

                EngineLoop.Prefabs[Global.PathGameModeClassic] = BuildClassic;
                EngineLoop.Prefabs[Global.PathGameModeSolo] = BuildSolo;
                EngineLoop.Prefabs[Global.PathGameModeStay] = BuildStay;
                EngineLoop.Prefabs[Global.PathPlayer] = BuildPlayer;
                // Only variant "1" of each player, follower, hair and clothes path is registered
                // here.
                EngineLoop.Prefabs[Global.PathPlayerMesh + "1"] = () => BuildCharacterMesh("player_1");
                EngineLoop.Prefabs[Global.PathFollower] = BuildFollower;
                EngineLoop.Prefabs[Global.PathFollowerMesh + "1"] = () => BuildCharacterMesh("follower_1");
                EngineLoop.Prefabs[Global.PathHairFollowerMesh + "1"] = () => BuildPart("hair_1");
                EngineLoop.Prefabs[Global.PathClotheFollowerMesh + "1"] = () => BuildPart("clothes_1");
                EngineLoop.Prefabs[PrefabChest] = BuildChestPrefab;
                EngineLoop.Prefabs[PrefabSnowman] = BuildSnowmanPrefab;
                EngineLoop.Prefabs[PrefabNavigation] = BuildNavigationPrefab;
                EngineLoop.Prefabs[PrefabRankResult] = BuildRankResultPrefab;
                // One prefab per effect id at PrefabEffects + id, for example
                // "Prefabs/Effects/heart" living 1 second.
                for (int i = 0; i < EffectIds.Length; i++)
                {
                    // Copied into locals inside the loop body so that each lambda captures its own
                    // id and duration. The for variable i is shared by all iterations, so a lambda
                    // reading EffectIds[i] would see 7 and run past the arrays' end.
                    string id = EffectIds[i];
                    float duration = EffectDurations[i];
                    EngineLoop.Prefabs[PrefabEffects + id] = () =>
                    {
                        GameObject effect = new GameObject(id);
                        effect.AddComponent<ParticleDestroyer>().duration = duration;
                        return effect;
                    };
                }

                // A player's clothes are drawn by a renderer (Player.SetPlayerMesh/UpdateFollowerMesh copy its material to
                // the followers it gathers) and its hair is a mesh (whose UVs the followers take): the match needs both on
                // the cosmetic prefabs the menu's table registers.
                foreach (string path in EngineLoop.Prefabs.Keys.ToList())
                {
                    // The path prefix alone chooses the kind: a hair path gets a mesh, any other
                    // matching path is clothes and gets a renderer.
                    bool hair = path.StartsWith(Global.PathHairPlayerMesh);
                    if (!hair && !path.StartsWith(Global.PathClothePlayerMesh))
                        continue;
                    // The previous builder is captured before the entry is replaced. Reading
                    // EngineLoop.Prefabs[path] inside the new lambda would find the lambda itself
                    // and recurse forever.
                    System.Func<GameObject> build = EngineLoop.Prefabs[path];
                    EngineLoop.Prefabs[path] = () =>
                    {
                        GameObject part = build();
                        // Adds a component only when the part has none, so a cosmetic that already
                        // carries its mesh or renderer is left as built.
                        if (hair && part.GetComponent<MeshFilter>() == null)
                            part.AddComponent<MeshFilter>().sharedMesh = NewMesh();
                        if (!hair && part.GetComponent<Renderer>() == null)
                            part.AddComponent<MeshRenderer>();
                        return part;
                    };
                }
            }

            // ================================================================================================
            // Game scene
            // ================================================================================================

            private static void BuildGame()
            {
                // Runs before anything of the match is built, so the follower prefab's leader is
                // cleared before GameController exists.
                FreeFollowerPrefab();

                GameController game = new GameObject("GameController").AddComponent<GameController>();
                game.chestPrefab = Resources.Load<GameObject>(PrefabChest);
                GameObject sun = new GameObject("Directional Light");
                // The sun shines 50° down and 30° to the left of the map's north.
                sun.transform.rotation = Quaternion.Euler(50f, -30f, 0f);
                game.directionalLight = sun.transform;

                CameraController cameraController = new GameObject("CameraController").AddComponent<CameraController>();
                GameObject mainCamera = new GameObject("Main Camera");
                // The tag is what Camera.main searches for.
                mainCamera.tag = "MainCamera";
                // Parented with worldPositionStays false, so the camera sits at the controller's
                // origin and follows wherever CameraController moves it.
                mainCamera.transform.SetParent(cameraController.transform, false);
                mainCamera.AddComponent<Camera>().fieldOfView = 60f;
                mainCamera.AddComponent<AudioListener>();
                // The starting offset puts the camera 14 above and 9 behind its target.
                Set(cameraController, "currentOffset", new Vector3(0f, 14f, -9f));
                Set(cameraController, "offsetData", CameraOffsets());

                // The touch: a full-screen panel whose EventTrigger passes the drag to the TouchController.
                TouchController touch = new GameObject("TouchController").AddComponent<TouchController>();
                GameObject canvas = new GameObject("Canvas");
                canvas.AddComponent<RectTransform>();
                RectTransform touchArea = Rect("TouchArea", canvas);
                // Sized in pixels to the screen at build time; a later change of resolution does
                // not resize it.
                touchArea.sizeDelta = new Vector2(Screen.width, Screen.height);
                // The Image is the graphic the pointer raycast hits; without one the EventTrigger
                // on this object would receive no drag.
                touchArea.gameObject.AddComponent<Image>();
                EventTrigger trigger = touchArea.gameObject.AddComponent<EventTrigger>();
                // Begin, drag and release each call the TouchController method with the name given
                // here.
                Entry(trigger, EventTriggerType.BeginDrag, touch, "OnBeginDrag");
                Entry(trigger, EventTriggerType.Drag, touch, "OnDrag");
                Entry(trigger, EventTriggerType.PointerUp, touch, "OnRelease");
                // Without an EventSystem in the scene the trigger's pointer events are never
                // dispatched.
                new GameObject("EventSystem").AddComponent<EventSystem>();

                // The bots' first targets: indexes into the map's followersSpawnerPosition (every map has nine areas),
                // one a bot, the corners first; NPCManager.Setup sends the i-th bot to area npcTargets[i] (a bot past the
                // list's end to a random one).
                NPCManager npcs = new GameObject("NPCManager").AddComponent<NPCManager>();
                // BuildMap adds its nine areas row by row (z from -1, then x from -1), so index =
                // (z + 1) * 3 + (x + 1). 0, 2, 6 and 8 are the corners, 1, 3, 5 and 7 the edge
                // middles, and 4 the centre, taken last.
                npcs.npcTargets = new[] { 0, 2, 6, 8, 1, 3, 5, 7, 4 };

                new GameObject("MissionManager").AddComponent<MissionManager>();

                Spawner spawner = new GameObject("Spawner").AddComponent<Spawner>();
                for (int i = 0; i < EffectIds.Length; i++)
                {
                    // Each effect id gets one Spawner entry that loads the prefab registered
                    // above; "heart" preloads 5 copies and every other effect 1.
                    spawner.entries.Add(new Spawner.Entry
                    {
                        id = EffectIds[i],
                        prefab = Resources.Load<GameObject>(PrefabEffects + EffectIds[i]),
                        preload = EffectIds[i] == "heart" ? 5 : 1
                    });
                }
            }

            // A follower of the prefab is free: its FollowerComponent.currentLeader is None (GameController and the
            // systems test it against null). The stand-in gives every reference a table leaves empty a blank
            // placeholder, here a child carrying a Player of its own, so the table takes that placeholder out again:
            // at the end of this frame (a build that is still running would fill the field again), long before the
            // first follower is spawned; a destroyed reference reads as null, as a None reference does in Unity.
            private static void FreeFollowerPrefab()
            {
                FollowerComponent follower = Resources.Load<GameObject>(Global.PathFollower).GetComponent<FollowerComponent>();
                if (follower.currentLeader != null)
                    Object.Destroy(follower.currentLeader.gameObject);
            }

            private static System.Array CameraOffsets()
            {
                // OffsetData is a private nested type of CameraController, reached through
                // reflection. If it is renamed, GetNestedType returns null and the array creation
                // below throws.
                System.Type type = typeof(CameraController).GetNestedType("OffsetData", BindingFlags.NonPublic);
                // A typed OffsetData array is created so it matches the type of the offsetData
                // field; an object[] would not.
                System.Array offsets = System.Array.CreateInstance(type, CameraZoomFollowers.Length);
                for (int i = 0; i < CameraZoomFollowers.Length; i++)
                {
                    object offset = System.Activator.CreateInstance(type);
                    // 1 at the first step, rising by 0.15 each step to 2.65 at the twelfth (700
                    // followers).
                    type.GetField("distance").SetValue(offset, 1f + 0.15f * i);   // replaced by player_camera/zoom_distance
                    // The followers count comes from CameraZoomFollowers, so the array has one
                    // step per entry, twelve in all.
                    type.GetField("followersCount").SetValue(offset, CameraZoomFollowers[i]);
                    offsets.SetValue(offset, i);
                }
                return offsets;
            }

            private static void Entry(EventTrigger trigger, EventTriggerType type, Object target, string method)
            {
                EventTrigger.Entry entry = new EventTrigger.Entry { eventID = type };
                // The listener is stored with the method's name, so a renamed TouchController
                // method leaves the trigger calling nothing.
                entry.callback.AddPersistentListener(target, method);
                trigger.triggers.Add(entry);
            }

            // ================================================================================================
            // Maps
            // ================================================================================================

            private static void BuildMap(string title, float half, int variant, bool winter)
            {
                GameObject root = new GameObject(title);

                LevelController level = new GameObject("LevelController").AddComponent<LevelController>();
                level.transform.SetParent(root.transform, false);
                // Every list is created empty here and filled below, so a map never starts with
                // entries left from another build.
                level.followersSpawnerPosition = new List<LevelController.FollowersSpawnerPosition>();
                level.playersSpawnerPosition = new List<LevelController.PlayerSpawnerPosition>();
                level.chestsSpawnerPosition = new List<LevelController.ChestSpawnerPosition>();
                level.followerSpawnpoint = new List<FollowerSpawnpoint>();
                level.playerSpawnpoint = new List<PlayerSpawnpoint>();
                level.chestSpawnpoint = new List<ChestSpawnpoint>();

                // Followers: a 3 x 3 grid of areas over the map, the middle one the richest.
                GameObject markers = Child("SpawnPoints", root.transform);
                // The grid step is 0.6 of the half width and each area 0.9 of a step. For half 50:
                // centres at -30, 0 and 30, areas 27 wide with 3-unit gaps, and outer edges at
                // 43.5, inside the ±50 fence.
                float step = half * 0.6f;
                float size = step * 0.9f;
                for (int z = -1; z <= 1; z++)
                {
                    for (int x = -1; x <= 1; x++)
                    {
                        // Eight outer areas at 10 plus the middle at 20 add up to 100.
                        int percentage = x == 0 && z == 0 ? 20 : 10;
                        Vector3 center = new Vector3(x * step, 0f, z * step);
                        level.followersSpawnerPosition.Add(new LevelController.FollowersSpawnerPosition
                        {
                            center = center, width = size, height = size, percentage = percentage
                        });
                        // Count is read before the marker is added, so the names run Followers0 to
                        // Followers8 in the grid order that NPCManager's targets use.
                        FollowerSpawnpoint marker = Child("Followers" + level.followerSpawnpoint.Count, markers.transform).AddComponent<FollowerSpawnpoint>();
                        marker.transform.position = center;
                        marker.transform.localScale = new Vector3(size, 1f, size);
                        marker.customPercentage = true;
                        marker.percentage = percentage;
                        marker.go = Child("Area", marker.transform);
                        level.followerSpawnpoint.Add(marker);
                    }
                }

                // Players: eight places on a ring and the middle (Stay spawns eight players apart).
                float ring = half * 0.7f;
                // Nine places: i from 0 to 7 lie on the ring, and i = 8 is the centre.
                for (int i = 0; i <= 8; i++)
                {
                    // 45° apart, the whole ring turned by 0.2 radians per variant, so City
                    // (variant 3) is turned 0.6 radians.
                    float angle = i * Mathf.PI / 4f + variant * 0.2f;
                    // Sine feeds x and cosine feeds z, so place 0 of School lies at (0, 0, 35):
                    // straight ahead, 0.7 of half 50.
                    Vector3 center = i == 8 ? Vector3.zero : new Vector3(Mathf.Sin(angle) * ring, 0f, Mathf.Cos(angle) * ring);
                    const float radius = 3f;
                    level.playersSpawnerPosition.Add(new LevelController.PlayerSpawnerPosition { center = center, radius = radius });
                    PlayerSpawnpoint marker = Child("Player" + i, markers.transform).AddComponent<PlayerSpawnpoint>();
                    marker.transform.position = center;
                    // The marker's scale is the circle's diameter: 6 for radius 3.
                    marker.transform.localScale = Vector3.one * radius * 2f;
                    marker.radius = radius;
                    marker.go = Child("Area", marker.transform);
                    level.playerSpawnpoint.Add(marker);
                }

                // Gift boxes: five places between the players' places and the middle.
                for (int i = 0; i < 5; i++)
                {
                    // Five angles 72° apart, turned by 22.5°, so the boxes fall between the
                    // players' 45° places on the ring.
                    float angle = i * Mathf.PI * 2f / 5f + Mathf.PI / 8f;
                    // 0.35 of the half width: 17.5 from the centre on a 50 map, halfway to the
                    // players' ring at 35.
                    Vector3 center = new Vector3(Mathf.Sin(angle), 0f, Mathf.Cos(angle)) * (half * 0.35f);
                    level.chestsSpawnerPosition.Add(new LevelController.ChestSpawnerPosition { center = center, radius = 3f });
                    ChestSpawnpoint marker = Child("Chest" + i, markers.transform).AddComponent<ChestSpawnpoint>();
                    marker.transform.position = center;
                    // 6 across, the diameter of the radius-3 area added just above.
                    marker.transform.localScale = Vector3.one * 6f;
                    level.chestSpawnpoint.Add(marker);
                }

                // The map's corners as LevelController reads them: 0 top left, 1 top right, 2 bottom right, 3 bottom left.
                GameObject boundaries = Child("Boundaries", root.transform);
                // Each corner is at ±half on x and z; the fence and MapCornerManager below reuse
                // the same array and order.
                Vector3[] corners =
                {
                    new Vector3(-half, 0f, half), new Vector3(half, 0f, half), new Vector3(half, 0f, -half), new Vector3(-half, 0f, -half)
                };
                level.boundaryObjects = new GameObject[corners.Length];
                for (int i = 0; i < corners.Length; i++)
                {
                    level.boundaryObjects[i] = Child("Boundary" + i, boundaries.transform);
                    level.boundaryObjects[i].transform.position = corners[i];
                }

                // The fence round the map: what a bot's ray hits as "Borders", and what the "Border" layer holds.
                GameObject borders = Child("Borders", root.transform);
                borders.layer = LayerMask.NameToLayer(Global.MaskBoundary);
                for (int i = 0; i < 4; i++)
                {
                    BoxCollider side = borders.AddComponent<BoxCollider>();
                    // Sides 0 and 1 run along x at z = ±(half + 1); sides 2 and 3 run along z at x
                    // = ±(half + 1). Each is 2 thick, so its inner face sits exactly on ±half.
                    // Each is 2·half + 4 long (104 for half 50), so neighbouring sides overlap at
                    // the corners.
                    bool alongX = i < 2;
                    float sign = i % 2 == 0 ? 1f : -1f;
                    side.center = alongX ? new Vector3(0f, 1f, sign * (half + 1f)) : new Vector3(sign * (half + 1f), 1f, 0f);
                    side.size = alongX ? new Vector3(half * 2f + 4f, 2f, 2f) : new Vector3(2f, 2f, half * 2f + 4f);
                }

                // Props the players knock about (missions: walls, trees, chairs).
                GameObject props = Child("Props", root.transform);
                for (int i = 0; i < 6; i++)
                {
                    // Six directions 60° apart, turned by 0.5 radians per variant, so each map
                    // sets its props differently.
                    float angle = i * Mathf.PI / 3f + variant * 0.5f;
                    Vector3 near = new Vector3(Mathf.Sin(angle), 0f, Mathf.Cos(angle));

                    // Walls stand at half the half width (25 on a 50 map), turned about y to face
                    // their direction.
                    GameObject wall = Prop("Wall" + i, props.transform, near * (half * 0.5f), new Vector3(6f, 2f, 0.5f));
                    wall.transform.rotation = Quaternion.Euler(0f, angle * Mathf.Rad2Deg, 0f);
                    wall.AddComponent<MeshRenderer>();
                    Wall wallItem = wall.AddComponent<Wall>();
                    wallItem.rb = wall.GetComponent<Rigidbody>();
                    wallItem.direction = Wall.Direction.x;
                    wallItem.hitByPlayerDistanceTresholdPercentage = 0.5f;

                    // Trees stand at 0.8 of the half width, 30° off the wall's direction.
                    GameObject tree = Prop((winter ? "PineTree" : "Tree") + i, props.transform, Quaternion.Euler(0f, 30f, 0f) * near * (half * 0.8f), new Vector3(1f, 5f, 1f));
                    GameObject crown = Child("Mesh", tree.transform);
                    // The crown is raised 3 up the trunk, whose box is 5 high.
                    crown.transform.localPosition = Vector3.up * 3f;
                    crown.AddComponent<MeshRenderer>();
                    Tree treeItem = tree.AddComponent<Tree>();
                    treeItem.rb = tree.GetComponent<Rigidbody>();
                    treeItem.hitByPlayerDistanceTresholdPercentage = 0.5f;

                    // Chairs stand closest to the middle, at 0.25 of the half width and 30° to the
                    // other side.
                    GameObject chair = Prop("Chair" + i, props.transform, Quaternion.Euler(0f, -30f, 0f) * near * (half * 0.25f), new Vector3(1f, 1f, 1f));
                    chair.AddComponent<MeshRenderer>();
                    Chair chairItem = chair.AddComponent<Chair>();
                    chairItem.rb = chair.GetComponent<Rigidbody>();
                    chairItem.hitByPlayerTimerTreshold = 3f;
                    chairItem.hitByPlayerDistanceTresholdPercentage = 0.5f;
                }

                // The four corners the human player can reach (mission).
                MapCornerManager cornerManager = Child("MapCorners", root.transform).AddComponent<MapCornerManager>();
                cornerManager.mapCorners = new MapCorner[corners.Length];
                for (int i = 0; i < corners.Length; i++)
                {
                    GameObject corner = Child("Corner" + i, cornerManager.transform);
                    // At 0.9 of each corner: (±45, ±45) on a 50 map, with an 8 × 8 trigger, so its
                    // outer edge reaches 49, inside the fence.
                    corner.transform.position = corners[i] * 0.9f;
                    BoxCollider area = corner.AddComponent<BoxCollider>();
                    area.isTrigger = true;
                    area.size = new Vector3(8f, 4f, 8f);
                    // The body is kinematic and ignores gravity, so it keeps the trigger fixed at
                    // its corner.
                    Rigidbody anchor = corner.AddComponent<Rigidbody>();
                    anchor.isKinematic = true;
                    anchor.useGravity = false;
                    MapCorner mapCorner = corner.AddComponent<MapCorner>();
                    mapCorner.col = area;
                    mapCorner.rb = anchor;
                    cornerManager.mapCorners[i] = mapCorner;
                }

                // Winter Carnival: the places the holiday event's snowmen stand.
                if (winter)
                {
                    EventSnowmanController snowmen = Child("EventSnowman", root.transform).AddComponent<EventSnowmanController>();
                    snowmen.eventId = "winter_2018";
                    snowmen.prefab = Resources.Load<GameObject>(PrefabSnowman);
                    snowmen.snowmanSpawnpoint = new List<EventSnowmanController.SnowmanSpawnerPosition>();
                    // Twelve places 30° apart, alternating between 0.45 and 0.75 of the half width
                    // (22.5 and 37.5 on this map), each 3 in radius.
                    for (int i = 0; i < 12; i++)
                    {
                        float angle = i * Mathf.PI / 6f;
                        float distance = half * (i % 2 == 0 ? 0.45f : 0.75f);
                        snowmen.snowmanSpawnpoint.Add(new EventSnowmanController.SnowmanSpawnerPosition
                        {
                            center = new Vector3(Mathf.Sin(angle) * distance, 0f, Mathf.Cos(angle) * distance),
                            radius = 3f
                        });
                    }
                }
            }

            // A physics prop: a body at rest until something knocks it, and its box.
            private static GameObject Prop(string name, Transform parent, Vector3 position, Vector3 size)
            {
                GameObject prop = Child(name, parent);
                prop.transform.position = position;
                prop.AddComponent<SleepStart>();
                BoxCollider box = prop.AddComponent<BoxCollider>();
                box.size = size;
                // The box centre is lifted by half the height, so the box rests on the ground at
                // the prop's position: a wall 2 high has its centre at y = 1.
                box.center = Vector3.up * (size.y / 2f);
                return prop;
            }

            // ================================================================================================
            // Game modes (GameModes/classic|solo|stay): the flow and its HUD
            // ================================================================================================

            private static GameObject BuildClassic()
            {
                GameObject root = new GameObject("classic");
                ClassicFlowController flow = root.AddComponent<ClassicFlowController>();
                // Classic and Solo share 1000 followers, a 3-second warm-up and a 1-second show
                // time; only Classic sets the revive values.
                flow.totalFollowersCount = 1000;
                flow.warmUpTimer = 3f;
                flow.showTimeDuration = 1f;
                flow.reviveTimer = 20f;
                flow.reviveByCoinsAmount = 20;
                Transform canvas = Canvas(root);
                // Hud fills the fields every flow shares; the mode-specific panels below go on the
                // same canvas afterwards.
                Hud(flow, canvas);
                flow.textKillCount = ScreenText("KillCount", canvas.gameObject, "ELIMINATIONS : 0");
                Ranks(flow, canvas);
                Navigation(flow, canvas);
                // The announcement panel is a button whose click calls the flow method named here.
                KillAnnouncement(flow, canvas, "HideKillAnnouncement");

                // Revive: the circle counts the seconds down; by an ad, by coins or no thanks.
                RectTransform revive = Rect("Revive", canvas.gameObject);
                flow.panelRevive = revive;
                flow.canvasGroupPanelRevive = revive.gameObject.AddComponent<CanvasGroup>();
                ScreenText("Title", revive.gameObject, "REVIVE?");
                flow.iconReviveCircle = Rect("Countdown", revive.gameObject).gameObject.AddComponent<Image>();
                // Each revive choice is a button that calls the named flow method, so those names
                // have to match ClassicFlowController's own.
                flow.panelReviveWatchAds = Button("ReviveByAd", revive.gameObject, flow, "OnReviveByAdsClicked");
                ScreenText("Label", flow.panelReviveWatchAds.gameObject, "FREE REVIVE");
                flow.panelReviveCoins = Button("ReviveByCoins", revive.gameObject, flow, "OnReviveByCoinClicked");
                flow.textReviveCoinsAmount = ScreenText("Amount", flow.panelReviveCoins.gameObject, "");
                ScreenButton("NoThanks", revive.gameObject, flow, "OnReviveNoThanksClicked", "NO THANKS");
                return root;
            }

            private static GameObject BuildSolo()
            {
                GameObject root = new GameObject("solo");
                SoloFlowController flow = root.AddComponent<SoloFlowController>();
                flow.totalFollowersCount = 1000;
                flow.warmUpTimer = 3f;
                flow.showTimeDuration = 1f;
                Transform canvas = Canvas(root);
                Hud(flow, canvas);
                RectTransform progress = Rect("Progress", canvas.gameObject);
                flow.textProgress = ScreenText("Value", progress.gameObject, "");
                flow.textBestProgress = ScreenText("Best", progress.gameObject, "");
                flow.slider = Rect("Bar", progress.gameObject).gameObject.AddComponent<Slider>();
                return root;
            }

            private static GameObject BuildStay()
            {
                GameObject root = new GameObject("stay");
                StayFlowController flow = root.AddComponent<StayFlowController>();
                flow.totalFollowersCount = 1000;
                // 8 players, one for each of the eight ring places every map builds.
                flow.totalPlayers = 8;
                flow.gameTimer = 120f;
                flow.warmUpTimer = 3f;
                flow.showTimeDuration = 1f;
                Transform canvas = Canvas(root);
                Hud(flow, canvas);
                flow.textKillCount = ScreenText("KillCount", canvas.gameObject, "ELIMINATIONS : 0");
                Ranks(flow, canvas);
                Navigation(flow, canvas);
                KillAnnouncement(flow, canvas, "HideKillAnnouncement");
                return root;
            }

            // What the three flows share: warm-up count, last-seconds timer, tutorial, match timer, size up/down icons.
            private static void Hud(GameFlowController flow, Transform canvas)
            {
                RectTransform warmUp = Rect("WarmUp", canvas.gameObject);
                Set(flow, "panelWarmUp", warmUp);
                Set(flow, "canvasGroupWarmUp", warmUp.gameObject.AddComponent<CanvasGroup>());
                Set(flow, "textWarmUpTimer", ScreenText("Value", warmUp.gameObject, ""));

                RectTransform endTimer = Rect("EndTimer", canvas.gameObject);
                Set(flow, "panelEndTimer", endTimer);
                Set(flow, "canvasGroupEnd", endTimer.gameObject.AddComponent<CanvasGroup>());
                Set(flow, "textEndTimer", ScreenText("Value", endTimer.gameObject, ""));
                // The last-seconds panel appears when the timer passes 60, 30 and 10 seconds.
                Set(flow, "showTimeLeftAt", new[] { 60f, 30f, 10f });

                RectTransform tutorial = Rect("Tutorial", canvas.gameObject);
                Set(flow, "panelTutorial", tutorial);
                Set(flow, "canvasGroupTutorial", tutorial.gameObject.AddComponent<CanvasGroup>());
                ScreenText("Text", tutorial.gameObject, "HOLD AND DRAG TO MOVE");
                RectTransform arrow = Rect("Arrow", tutorial.gameObject);
                Set(flow, "iconArrow", arrow);
                Set(flow, "canvasGroupArrow", arrow.gameObject.AddComponent<CanvasGroup>());
                arrow.gameObject.AddComponent<Image>();
                RectTransform hand = Rect("Hand", tutorial.gameObject);
                Set(flow, "iconHand", hand);
                Set(flow, "canvasGroupHand", hand.gameObject.AddComponent<CanvasGroup>());
                hand.gameObject.AddComponent<Image>();

                Set(flow, "textGameTimer", ScreenText("Timer", canvas.gameObject, ""));

                RectTransform sizeUp = Rect("SizeUp", canvas.gameObject);
                sizeUp.gameObject.AddComponent<Image>();
                Set(flow, "iconSizeUp", sizeUp);
                Set(flow, "canvasGroupSizeUp", sizeUp.gameObject.AddComponent<CanvasGroup>());
                RectTransform sizeDown = Rect("SizeDown", canvas.gameObject);
                sizeDown.gameObject.AddComponent<Image>();
                Set(flow, "iconSizeDown", sizeDown);
                Set(flow, "canvasGroupSizeDown", sizeDown.gameObject.AddComponent<CanvasGroup>());
            }

            // The top five and the player's own row when not in them.
            private static void Ranks(GameFlowController flow, Transform canvas)
            {
                RectTransform panel = Rect("Ranks", canvas.gameObject);
                // Five rows at positions 0 to 4; the player's own row goes in position 5, just
                // below them.
                RankUI[] top = new RankUI[5];
                for (int i = 0; i < top.Length; i++)
                {
                    top[i] = Rank("Rank" + (i + 1), panel, i);
                }
                Set(flow, "topRanks", top);
                Set(flow, "playerRank", Rank("PlayerRank", panel, top.Length));
            }

            private static RankUI Rank(string name, Transform parent, int row)
            {
                RectTransform rect = Rect(name, parent.gameObject);
                rect.sizeDelta = new Vector2(300f, 40f);
                // Rows are 40 tall and stacked downward 40 apart, so they touch with no gap. The x
                // offset of -150 is half the 300 width.
                rect.anchoredPosition = new Vector2(-150f, -40f * row);
                RankUI rank = rect.gameObject.AddComponent<RankUI>();
                rank.rect = rect;
                rank.background = rect.gameObject.AddComponent<Image>();
                rank.textValue = ScreenText("Text", rect.gameObject, "");
                rank.defaultColor = new Color(0f, 0f, 0f, 0.5f);
                rank.playerColor = new Color(0.2f, 0.4f, 1f, 0.8f);
                return rank;
            }

            // The arrows at the screen's edge pointing at the bots off screen.
            private static void Navigation(GameFlowController flow, Transform canvas)
            {
                Set(flow, "navigationPrefab", Resources.Load<GameObject>(PrefabNavigation));
                Set(flow, "panelPlayerNavigation", Rect("Navigation", canvas.gameObject));
            }

            private static void KillAnnouncement(GameFlowController flow, Transform canvas, string hideMethod)
            {
                RectTransform panel = Button("KillAnnouncement", canvas.gameObject, flow, hideMethod);
                Set(flow, "killAnnouncementPanel", panel.gameObject);
                Image background = Rect("Background", panel.gameObject).gameObject.AddComponent<Image>();
                background.gameObject.SetActive(false);
                Set(flow, "killAnnouncementBackground", background);
                TextMeshProUGUI title = ScreenText("Title", panel.gameObject, "");
                TextMeshProUGUI titleShadow = ScreenText("TitleShadow", panel.gameObject, "");
                title.gameObject.SetActive(false);
                titleShadow.gameObject.SetActive(false);
                Set(flow, "killAnnouncementTextTitles", new[] { titleShadow, title });
                TextMeshProUGUI value = ScreenText("Value", panel.gameObject, "");
                value.gameObject.SetActive(false);
                Set(flow, "killAnnouncementTextValue", value);
                // Each game mode gets its own copy, so a flow that changes its array leaves the
                // shared table as it was.
                Set(flow, "killAnnouncements", (string[])KillAnnouncements.Clone());
            }

            private static GameObject BuildNavigationPrefab()
            {
                RectTransform root = new GameObject("Navigation").AddComponent<RectTransform>();
                NavigationUI navigation = root.gameObject.AddComponent<NavigationUI>();
                Set(navigation, "iconArrow", Rect("Arrow", root.gameObject).gameObject.AddComponent<Image>());
                Set(navigation, "iconSkull", Rect("Skull", root.gameObject).gameObject.AddComponent<Image>());
                Set(navigation, "textName", ScreenText("Name", root.gameObject, ""));
                return root.gameObject;
            }

            // ================================================================================================
            // Player, follower, their meshes and parts
            // ================================================================================================

            private static GameObject BuildPlayer()
            {
                GameObject root = new GameObject("player");
                root.layer = LayerMask.NameToLayer(Global.MaskPlayer);
                Rigidbody body = root.AddComponent<Rigidbody>();
                body.useGravity = false;
                // Kinematic and without gravity: the player moves only through code, never by
                // physics forces.
                body.isKinematic = true;
                SphereCollider collider = root.AddComponent<SphereCollider>();
                collider.center = Vector3.up * 0.5f;
                collider.radius = 0.5f;
                LineRenderer circle = root.AddComponent<LineRenderer>();
                // 0.15 wide, the same width given to PlayerRadiusDrawer below.
                circle.startWidth = circle.endWidth = 0.15f;

                // child 0: the container the body mesh goes in
                Child("Mesh", root.transform);
                // a ground shadow under the body, sized by the radius drawer
                GameObject shadow = Child("Shadow", root.transform);
                shadow.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
                shadow.AddComponent<SpriteRenderer>();

                Player player = root.AddComponent<Player>();
                // Sized by LevelFollowers, while the loop reads LevelRadius and LevelScale with
                // the same index, so those tables must be at least as long.
                player.levelUpData = new Player.LevelUpData[LevelFollowers.Length];
                for (int i = 0; i < LevelFollowers.Length; i++)
                {
                    player.levelUpData[i] = new Player.LevelUpData
                    {
                        followersCount = LevelFollowers[i],
                        radiusPerLevel = LevelRadius[i],
                        scale = LevelScale[i],
                        mass = 1f + i * 0.5f,
                        percentageFromBaseSpeed = 1f   // replaced by player_speed/level
                    };
                }

                GameObject name = Child("Name", root.transform);
                name.transform.localPosition = new Vector3(0f, 3f, 0f);
                TextMeshPro text = name.AddComponent<TextMeshPro>();
                text.rectTransform.sizeDelta = new Vector2(8f, 1.5f);
                player.textName = text;
                GameObject nameBackground = Child("NameBackground", root.transform);
                // Set 0.01 behind the name text on z, at the same height.
                nameBackground.transform.localPosition = new Vector3(0f, 3f, 0.01f);
                player.backgroundName = nameBackground.AddComponent<SpriteRenderer>();

                GameObject skull = Child("Skull", root.transform);
                skull.transform.localPosition = new Vector3(0f, 4.2f, 0f);
                skull.AddComponent<MeshRenderer>();
                GameObject trophy = Child("Trophy", root.transform);
                trophy.transform.localPosition = new Vector3(0f, 4.2f, 0f);
                trophy.AddComponent<MeshRenderer>();
                // Skull and trophy hang at the same spot, 4.2 above the player.
                Set(player, "meshSkull", skull);
                Set(player, "meshTrophy", trophy);

                // the circle sprite on the ground and the arrow showing the human's direction (Awake unparents them)
                GameObject radius = Child("Radius", root.transform);
                radius.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
                SpriteRenderer radiusSprite = radius.AddComponent<SpriteRenderer>();
                GameObject arrow = Child("Arrow", radius.transform);
                SpriteRenderer arrowSprite = arrow.AddComponent<SpriteRenderer>();
                Set(player, "radiusSpriteRenderer", radiusSprite);
                Set(player, "arrowSpriteRenderer", arrowSprite);
                // Both effects load from the same paths that Register gives the "levelup" and
                // "dead" builders.
                player.particleLevelUp = Resources.Load<GameObject>(PrefabEffects + "levelup");
                player.particleDead = Resources.Load<GameObject>(PrefabEffects + "dead");

                PlayerRadiusDrawer drawer = root.AddComponent<PlayerRadiusDrawer>();
                // Starts at level 0's radius of 2, with a ratio of 1/2, so the radius times the
                // ratio gives a sprite scale of 1 at the first level.
                drawer.radius = LevelRadius[0];
                drawer.radiusToSpriteRatio = 1f / LevelRadius[0];
                drawer.width = 0.15f;
                // Not updated by the drawer itself here.
                drawer.updateRadius = false;

                DetectionComponent detection = root.AddComponent<DetectionComponent>();
                detection.currentLeader = player;
                detection.detectionRadius = LevelRadius[0];
                // A fixed buffer of 1024 colliders, sized once when the prefab is built.
                detection.colliders = new Collider[1024];
                root.AddComponent<FollowingPlayerComponent>().player = player;
                root.AddComponent<GameObjectEntity>();
                return root;
            }

            private static GameObject BuildFollower()
            {
                GameObject root = new GameObject("follower");
                // Followers are on the Movable layer with a trigger collider of radius 0.4 lifted
                // to its centre.
                root.layer = LayerMask.NameToLayer(Global.MaskMovable);
                Rigidbody body = root.AddComponent<Rigidbody>();
                body.useGravity = false;
                body.isKinematic = true;
                SphereCollider collider = root.AddComponent<SphereCollider>();
                collider.center = Vector3.up * 0.4f;
                collider.radius = 0.4f;
                collider.isTrigger = true;
                root.AddComponent<SpriteRenderer>();   // its ground shadow: what says whether it is on screen

                FollowerComponent follower = root.AddComponent<FollowerComponent>();
                follower.rb = body;
                follower.col = collider;
                // Takes the collider's radius of 0.4.
                follower.colliderSize = collider.radius;
                FollowerIdleAnimationComponent idle = root.AddComponent<FollowerIdleAnimationComponent>();
                idle.minAnimationTimer = 2f;
                idle.maxAnimationTimer = 6f;
                idle.jumpPower = 1.5f;
                root.AddComponent<FollowerBodyParts>();
                FollowerController controller = root.AddComponent<FollowerController>();
                // The controller reaches the idle animation and the body through these fields
                // rather than looking them up.
                controller.idleComponent = idle;
                controller.rb = body;
                root.AddComponent<GameObjectEntity>();
                return root;
            }

            // PlayersMesh/player_1 and FollowersMesh/follower_1: the body whose skin's UVs pick the face.
            private static GameObject BuildCharacterMesh(string name)
            {
                GameObject mesh = new GameObject(name);
                // The child name comes from Global.BodyGameObjectName.
                GameObject skin = Child(Global.BodyGameObjectName, mesh.transform);
                skin.AddComponent<MeshFilter>().sharedMesh = NewMesh();
                skin.AddComponent<MeshRenderer>().sharedMaterial = new Material();
                mesh.AddComponent<PlayerFaceUpdater>();
                return mesh;
            }

            // A follower's own hair or clothes: a mesh whose UVs pick the colour (no renderer: the stand-in draws
            // nothing and checks every renderer's view each frame, and a thousand followers wear them).
            private static GameObject BuildPart(string name)
            {
                GameObject part = new GameObject(name);
                part.AddComponent<MeshFilter>().sharedMesh = NewMesh();
                return part;
            }

            private static Mesh NewMesh()
            {
                // Four UVs at the corners of the unit square: (0,0), (1,0), (1,1) and (0,1).
                return new Mesh { uv = new[] { Vector2.zero, Vector2.right, Vector2.one, Vector2.up } };
            }

            private static GameObject BuildChestPrefab()
            {
                GameObject chest = new GameObject("chest");
                chest.AddComponent<MeshRenderer>();
                chest.AddComponent<ChestComponent>();
                chest.AddComponent<GameObjectEntity>();
                return chest;
            }

            private static GameObject BuildSnowmanPrefab()
            {
                GameObject snowman = new GameObject("snowman");
                snowman.AddComponent<MeshRenderer>();
                snowman.AddComponent<SnowmanComponent>();
                snowman.AddComponent<GameObjectEntity>();
                return snowman;
            }

            // ================================================================================================
            // Chest screen
            // ================================================================================================

            private static void BuildChest()
            {
                ChestController chest = new GameObject("ChestController").AddComponent<ChestController>();
                // The same 50 coins and 1.5 seconds as ChestController's field defaults.
                chest.coinReward = 50;
                chest.showDuration = 1.5f;
                Transform canvas = Canvas(chest.gameObject);
                RectTransform panel = Rect("ChestPanel", canvas.gameObject);
                chest.canvasGroup = panel.gameObject.AddComponent<CanvasGroup>();
                // The box the show coroutine scales up from zero after the panel's fade-in.
                chest.giftBox = Rect("GiftBox", panel.gameObject);
                chest.giftBox.gameObject.AddComponent<Image>();
                chest.textReward = ScreenText("Reward", panel.gameObject, "");
            }

            // ================================================================================================
            // Result screens
            // ================================================================================================

            private static void BuildResultClassic()
            {
                ResultClassicController result = new GameObject("ResultClassicController").AddComponent<ResultClassicController>();
                Transform canvas = Canvas(result.gameObject);
                ResultClassicController.UserInterface ui = new ResultClassicController.UserInterface();
                result.userInterface = ui;

                ui.background = Rect("Background", canvas.gameObject).gameObject.AddComponent<Image>();
                ui.topBar = Rect("TopBar", canvas.gameObject);
                ui.playerExperience = Experience(ui.topBar);
                // Only the classic screen keeps the coin panel in a field; the solo builder calls
                // ScreenPanelCoin and drops the result.
                ui.playerCoin = ScreenPanelCoin(ui.topBar.gameObject);

                // type one: the player was eliminated (won or lost, rank and kills)
                ResultClassicController.UserInterface.TypeOne one = new ResultClassicController.UserInterface.TypeOne();
                ui.typeOne = one;
                one.itself = Rect("TypeOne", canvas.gameObject);
                one.status = Rect("Status", one.itself.gameObject);
                one.statusWin = ScreenText("Win", one.status.gameObject, "WINNER!").gameObject;
                one.particleWin = Rect("ParticleWin", one.status.gameObject).gameObject;
                one.statusLose = ScreenText("Lose", one.status.gameObject, "ELIMINATED").gameObject;
                // Built under the "ELIMINATED" text, so hiding that text hides the killer's line
                // with it.
                one.statusLoseBy = ScreenText("LoseBy", one.statusLose, "");
                one.itemRank = Item("Rank", one.itself);
                one.itemKill = Item("Kills", one.itself);
                one.rewardCoins = Reward("RewardCoins", one.itself);
                one.rewardExperience = Reward("RewardExperience", one.itself);

                // type two: the match ran out (the ranking of everyone)
                ResultClassicController.UserInterface.TypeTwo two = new ResultClassicController.UserInterface.TypeTwo();
                ui.typeTwo = two;
                two.itself = Rect("TypeTwo", canvas.gameObject);
                two.textRank = ScreenText("Value", Rect("Rank", two.itself.gameObject).gameObject, "");
                two.particleWin = Rect("ParticleWin", two.itself.gameObject).gameObject;
                RectTransform ranking = Rect("Ranking", two.itself.gameObject);
                RankResultUIController rows = ranking.gameObject.AddComponent<RankResultUIController>();
                rows.itself = ranking;
                rows.container = Rect("Container", ranking.gameObject);
                // Rows are created from the prefab that BuildRankResultPrefab registers under this
                // path.
                rows.rankResultUIPrefab = Resources.Load<GameObject>(PrefabRankResult);
                two.rankResultUIController = rows;
                ResultClassicController.UserInterface.Item kills = new ResultClassicController.UserInterface.Item();
                kills.itself = Rect("Kills", two.itself.gameObject);
                kills.numberValue = ScreenText("Value", kills.itself.gameObject, "");
                two.killCount = kills;
                two.rewardExperience = Reward("RewardExperience", two.itself);
                two.rewardCoins = Reward("RewardCoins", two.itself);

                // the bottom bar
                ResultButtons(ui, canvas, result);

                // the first-time tutorial pointing at the free spin (or the double reward)
                GameObject tutorial = Rect("Tutorial", canvas.gameObject).gameObject;
                ui.tutorial = tutorial;
                ui.overlayTutorial = Rect("Overlay", tutorial).gameObject.AddComponent<CanvasGroup>();
                // Both tutorial buttons call the named ResultClassicController methods.
                ui.buttonFreeSpinTutorial = ScreenButton("FreeSpinTutorial", tutorial, result, "TutorialFreeSpin", "FREE SPIN");
                ui.buttonDoubleRewardTutorial = ScreenButton("DoubleRewardTutorial", tutorial, result, "TutorialDoubleReward", "DOUBLE REWARD");
                ui.iconHand = Rect("Hand", tutorial);
                ui.iconHand.gameObject.AddComponent<Image>();
            }

            private static ResultClassicController.UserInterface.Item Item(string name, Transform parent)
            {
                ResultClassicController.UserInterface.Item item = new ResultClassicController.UserInterface.Item();
                item.itself = Rect(name, parent.gameObject);
                item.numberValue = ScreenText("Value", item.itself.gameObject, "");
                return item;
            }

            private static ResultClassicController.UserInterface.Reward Reward(string name, Transform parent)
            {
                ResultClassicController.UserInterface.Reward reward = new ResultClassicController.UserInterface.Reward();
                reward.itself = Rect(name, parent.gameObject);
                reward.textAmount = ScreenText("Amount", reward.itself.gameObject, "");
                return reward;
            }

            private static GameObject BuildRankResultPrefab()
            {
                RectTransform root = new GameObject("RankResult").AddComponent<RectTransform>();
                RankResultUI row = root.gameObject.AddComponent<RankResultUI>();
                row.itself = root;
                row.background = root.gameObject.AddComponent<Image>();
                row.numberValue = ScreenText("Number", root.gameObject, "");
                row.nameValue = ScreenText("Name", root.gameObject, "");
                row.scoreValue = ScreenText("Score", root.gameObject, "");
                row.statusWin = Rect("Win", root.gameObject);
                row.statusWin.gameObject.AddComponent<Image>();
                row.statusDead = Rect("Dead", root.gameObject);
                row.statusDead.gameObject.AddComponent<Image>();
                // Set to one, so the row's recorded original scale is its unscaled size.
                row.originalScaleGameObject = Vector3.one;
                return root.gameObject;
            }

            private static void BuildResultSolo()
            {
                ResultSoloController result = new GameObject("ResultSoloController").AddComponent<ResultSoloController>();
                Transform canvas = Canvas(result.gameObject);
                ResultSoloController.UserInterface ui = new ResultSoloController.UserInterface();
                result.userInterface = ui;

                ui.background = Rect("Background", canvas.gameObject).gameObject.AddComponent<Image>();
                ui.topBar = Rect("TopBar", canvas.gameObject);
                ui.playerLevel = Experience(ui.topBar);
                ScreenPanelCoin(ui.topBar.gameObject);

                ui.textTimesUp = ScreenText("TimesUp", canvas.gameObject, "TIME'S UP!").rectTransform;

                // the followers gathered, on a bar marked at the solo_reward thresholds
                ResultSoloController.UserInterface.Progress progress = new ResultSoloController.UserInterface.Progress();
                ui.progress = progress;
                progress.itself = Rect("Progress", canvas.gameObject);
                progress.textValue = ScreenText("Value", progress.itself.gameObject, "");
                ResultSoloController.UserInterface.Progress.Bar bar = new ResultSoloController.UserInterface.Progress.Bar();
                progress.bar = bar;
                bar.itself = Rect("Bar", progress.itself.gameObject);
                bar.itself.sizeDelta = new Vector2(600f, 40f);
                bar.slider = bar.itself.gameObject.AddComponent<Slider>();
                ResultSoloController.UserInterface.Progress.Bar.PointOfInterest marks = new ResultSoloController.UserInterface.Progress.Bar.PointOfInterest();
                bar.pointOfInterest = marks;
                marks.itself = Rect("Marks", bar.itself.gameObject);
                // Three marks on the bar, each with its own value text.
                marks.points = new ResultSoloController.UserInterface.Progress.Bar.PointOfInterest.Point[3];
                for (int i = 0; i < marks.points.Length; i++)
                {
                    ResultSoloController.UserInterface.Progress.Bar.PointOfInterest.Point point = new ResultSoloController.UserInterface.Progress.Bar.PointOfInterest.Point();
                    point.itself = Rect("Mark" + (i + 1), marks.itself.gameObject);
                    point.textValue = ScreenText("Value", point.itself.gameObject, "");
                    marks.points[i] = point;
                }

                ui.rewardCoins = SoloReward("RewardCoins", canvas);
                ui.rewardExperience = SoloReward("RewardExperience", canvas);

                ResultButtons(ui, canvas, result);
            }

            // The bottom bar of both result screens (their UserInterface classes name these fields alike).
            private static void ResultButtons(object ui, Transform canvas, MonoBehaviour result)
            {
                // The five buttons call methods by name on whichever controller is passed in, so
                // both result controllers need FreeSpin, DoubleReward, FreeSkin, Continue and
                // PlayAgain.
                RectTransform buttonFreeSpin = ScreenButton("FreeSpin", canvas.gameObject, result, "FreeSpin", "FREE SPIN");
                buttonFreeSpin.gameObject.AddComponent<SpinButtonUI>().wheel = Rect("Wheel", buttonFreeSpin.gameObject);
                // ui is passed as object because the two result screens' UserInterface classes
                // differ, so the field names in these strings are the only link.
                Set(ui, "buttonFreeSpin", buttonFreeSpin);
                Set(ui, "buttonDoubleReward", ScreenButton("DoubleReward", canvas.gameObject, result, "DoubleReward", "DOUBLE REWARD"));
                Set(ui, "buttonFreeSkin", ScreenButton("FreeSkin", canvas.gameObject, result, "FreeSkin", "FREE SKIN"));
                Set(ui, "buttonContinue", ScreenButton("Continue", canvas.gameObject, result, "Continue", "CONTINUE"));
                Set(ui, "buttonPlayAgain", ScreenButton("PlayAgain", canvas.gameObject, result, "PlayAgain", "PLAY AGAIN"));
            }

            private static ResultSoloController.UserInterface.Reward SoloReward(string name, Transform parent)
            {
                ResultSoloController.UserInterface.Reward reward = new ResultSoloController.UserInterface.Reward();
                reward.itself = Rect(name, parent.gameObject);
                reward.textAmount = ScreenText("Amount", reward.itself.gameObject, "");
                return reward;
            }

            // The level, XP bar and rank of the result screens' top bar.
            private static PanelExperience Experience(Transform parent)
            {
                RectTransform rect = Rect("PanelExperience", parent.gameObject);
                PanelExperience panel = rect.gameObject.AddComponent<PanelExperience>();
                panel.transform = rect;
                panel.levelValue = ScreenText("Level", rect.gameObject, "");
                panel.textExperience = ScreenText("Experience", rect.gameObject, "");
                panel.textRankName = ScreenText("RankName", rect.gameObject, "");
                panel.textRankNameShadow = ScreenText("RankNameShadow", rect.gameObject, "");
                panel.rank = Rect("Rank", rect.gameObject).gameObject.AddComponent<Image>();
                panel.sliderProgress = Rect("Progress", rect.gameObject).gameObject.AddComponent<Slider>();
                // One sprite for each level from 0 to UserData.maxLevel, named rank_0 upward.
                panel.rankSprites = new Sprite[UserData.maxLevel + 1];
                for (int i = 0; i < panel.rankSprites.Length; i++)
                {
                    panel.rankSprites[i] = new Sprite { name = "rank_" + i };
                }
                return panel;
            }

            // ================================================================================================
            // Helpers
            // ================================================================================================

            private static GameObject Child(string name, Transform parent)
            {
                GameObject child = new GameObject(name);
                // Parented with worldPositionStays false, so the child starts at its parent's
                // origin; callers then set position (world) or localPosition.
                child.transform.SetParent(parent, false);
                return child;
            }

            private static Transform Canvas(GameObject owner)
            {
                RectTransform canvas = new GameObject("Canvas").AddComponent<RectTransform>();
                canvas.SetParent(owner.transform, false);
                // The canvas matches the screen's pixel size at build time, like the game's touch
                // area.
                canvas.sizeDelta = new Vector2(Screen.width, Screen.height);
                return canvas;
            }
        }
    }
}
