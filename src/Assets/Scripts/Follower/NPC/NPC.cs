/*
 * Steers a computer-controlled Player through a finite state machine that Awake builds for the
 * current game mode. After the game starts, Update waits until InitialStart has requested a path
 * to the spawn target. It then walks toward that target with GoTo, and afterwards runs the current
 * state's Act and Reason followed by Collide and Detect each frame. GetPath picks a destination
 * and either computes a NavMesh path or, in open areas with many followers, steers straight at it.
 * Detect periodically stores the nearest acceptable follower in nearbyMagnet. canFindPath and
 * pathIndex together decide when GetPath may replace the current route.
 */
using UnityEngine;
using UnityEngine.AI;

using Five;

namespace Follower
{
    public class NPC : MonoBehaviour
    {
        /// <summary>
        /// Built in Awake by FSMClassic or FSMStay; SetTransition forwards transitions to it.
        /// </summary>
        FSMSystem fsm;

        /// <summary>
        /// Copy of the machine's current state ID, refreshed at the start of Detect; GetPath checks
        /// it for Runaway.
        /// </summary>
        public StateID state;

        Player playerInstance;

        public Player PlayerInstance
        {
            get
            {
                return playerInstance;
            }
        }

        FollowerComponent nearbyMagnet;

        /// <summary>
        /// Reading this property can clear the stored target, so it returns null when the target
        /// now follows this NPC's own player or when its leader has no followers. A target with no
        /// leader is kept.
        /// </summary>
        public FollowerComponent NearbyMagnet
        {
            get
            {
                if (nearbyMagnet != null)
                {
                    if (nearbyMagnet.currentLeader == playerInstance)
                    {
                        nearbyMagnet = null;
                    }
                    else
                    {
                        if (nearbyMagnet.currentLeader != null)
                        {
                            if (nearbyMagnet.currentLeader.FollowersCount == 0)
                            {
                                nearbyMagnet = null;
                            }
                        }
                    }
                }
                return nearbyMagnet;
            }
        }

        Vector3 destinationPosition;

        /// <summary>
        /// GetPath returns without doing anything while this is false. GetPath clears it itself
        /// after choosing straight-line mode or a NavMesh path whose ends are more than 2 units
        /// apart. It is set again on arrival, when Collide detects the NPC is stuck, and in
        /// InitialStart.
        /// </summary>
        bool canFindPath = true;
        /// <summary>
        /// Putting pathIndex on the last corner makes the "previous path finished" guard in GetPath
        /// pass on the next call.
        /// </summary>
        public void EnablePathCalculation()
        {
            pathIndex = path.corners.Length - 1;
            canFindPath = true;
        }

        public void DisablePathCalculation()
        {
            canFindPath = false;
        }

        /// <summary>
        /// Random destinations are drawn from a square of this half-size centred on the world
        /// origin, not on the NPC.
        /// </summary>
        [SerializeField] protected float randomPathRadius = 50f;

        NavMeshPath path;

        int pathIndex;

        #region follower detection
        [SerializeField]
        float detectionRadius = 10f;

        /// <summary>
        /// Added each frame to the player's CurrentRadius to give detectionRadius; set per
        /// difficulty in Start.
        /// </summary>
        float detectionRadiusModifier;

        /// <summary>
        /// Fixed-size buffer for OverlapSphereNonAlloc; hits beyond colliderDetectionAmount are not
        /// reported.
        /// </summary>
        Collider[] magnetColliders;
        /// <summary>
        /// Interval between Detect scans, overwritten per difficulty in Start. The counter starts
        /// equal to the interval, so the first Detect call scans at once.
        /// </summary>
        float detectionTimer = 0.15f;
        float detectionTimerCounter = 0f;
        [SerializeField]
        int colliderDetectionAmount = 50;

        Collider[] boundaryColliders;

        [SerializeField]
        int boundaryDetectionAmount = 1;
        /// <summary>
        /// Number of Border-layer colliders within 5 units at the last scan. Zero is one of the
        /// conditions for straight-line mode in GetPath.
        /// </summary>
        int boundaryAmount;
        #endregion

        /// <summary>
        /// The three values below shape GoTo: velocityModifier scales the Move vector, and the two
        /// turning values multiply deltaTime as the rotation lerp factor. For example, 0.02 s × 4 ×
        /// 1 turns 8% of the remaining angle per frame.
        /// </summary>
        float velocityModifier = 1f;
        float turningRateModifier = 1f;
        float turningRateScale = 1f;

        /// <summary>
        /// Selects the GoTo branch: following NavMesh corners when true, heading straight at
        /// destinationPosition when false.
        /// </summary>
        bool usingNavMesh;

        public Collider[] MagnetColliders
        {
            get
            {
                return magnetColliders;
            }
        }

        protected float startDelay;

        protected float timerSinceGameNotStarted;
        /// <summary>
        /// Seconds of play since the game started, which GetPath uses to raise the chance of
        /// heading toward the human player.
        /// </summary>
        protected float timerSinceGameStarted;
        int playerPreviousLevel;

        Vector3 targetSpawnPosition;
        public Vector3 TargetSpawnPosition
        {
            set { targetSpawnPosition = value; }
        }

        /// <summary>
        /// Spawn phase flags: InitialStart sets the calculated flag. The done flag becomes true
        /// when the player gains a follower, when the spawn path is finished, or on the first
        /// straight-line GoTo.
        /// </summary>
        bool isDoneTargetSpawnPosition;

        bool isCalculatedPathTargetSpawnPosition;

        /// <summary>
        /// Seconds the NPC may stay close to lastPosition before Collide allows a new path.
        /// </summary>
        [SerializeField]
        protected float collisionTimer = 0.25f;
        protected float collisionTimerCounter;

        public Difficulty Difficulty
        {
            get
            {
                return difficulty;
            }
            set
            {
                difficulty = value;
            }
        }

        [SerializeField]
        protected float lastPositionCheckDelay = 2f;
        protected float lastPositionCheckStartTimer;
        /// <summary>
        /// Counts how long an out-of-range target is kept in Update before it is dropped.
        /// </summary>
        protected float runawayTimer;
        private Difficulty difficulty;
        Vector3 lastPosition;

        public void SetTransition(Transition t)
        {
            fsm.PerformTransition(t);
        }

        /// <summary>
        /// The call is ignored unless recalculation is allowed and pathIndex has reached the last
        /// corner. It then redraws the turning rate and picks a destination, either random or
        /// supplied. Finally it either computes a NavMesh path or stores the point for
        /// straight-line steering.
        /// </summary>
        public void GetPath(Vector3? destinationPosition = null)
        {
            if (!canFindPath || pathIndex < (path.corners.Length - 1))
            {
                return;
            }

            pathIndex = 0;

            float randomX = 0f;
            float randomZ = 0f;

            Vector3 randomPosition = Vector3.zero;

            path.ClearCorners();

            // Random.Range with ints excludes the maximum, so the turning modifier is 3–4 on Easy,
            // 4–6 on Normal and 5–8 on Hard.
            switch (difficulty)
            {
                case Difficulty.Easy:
                    turningRateModifier = Random.Range(3, 5);
                    break;
                case Difficulty.Normal:
                    turningRateModifier = Random.Range(4, 7);
                    break;
                case Difficulty.Hard:
                    turningRateModifier = Random.Range(5, 9);
                    break;
            }

            if (destinationPosition == null)
            {
                // A score from 0 to 99 decides between a random point and a point near the human
                // player; 90 or more picks the player. Without other bias, Easy (+25) goes toward
                // the player 35% of the time, Normal (+10) 20% and Hard 10%.
                int randomValue = Random.Range(0, 100);

                if (SceneSingleton<GameController>.Instance.CurrentPlayer.CurrentLevel > 0)
                {
                    // An NPC above the human's level adds 20 per level of difference plus half the
                    // whole seconds played. For example, on Normal with a roll of 50, one level
                    // ahead and 30 s played: 50 + 20 + 15 + 10 = 95, so it heads toward the
                    // player.
                    if (playerInstance.CurrentLevel > SceneSingleton<GameController>.Instance.CurrentPlayer.CurrentLevel)
                    {
                        randomValue = randomValue + (20 * (playerInstance.CurrentLevel - SceneSingleton<GameController>.Instance.CurrentPlayer.CurrentLevel)) + ((int)timerSinceGameStarted / 2);
                    }
                }

                switch (difficulty)
                {
                    case Difficulty.Easy:
                        randomValue += 25;
                        break;
                    case Difficulty.Normal:
                        randomValue += 10;
                        break;
                    case Difficulty.Hard:

                        break;
                }

                if (randomValue < 90)
                {
                    randomX = Random.Range(-randomPathRadius, randomPathRadius);
                    randomZ = Random.Range(-randomPathRadius, randomPathRadius);
                    randomPosition = new Vector3(randomX, 0, randomZ);
                }
                else
                {
                    // The target is a random point within 10 units of the human player on X and Z,
                    // with Y flattened to 0.
                    float range = 10f;
                    randomX = Random.Range(-range, range);
                    randomZ = Random.Range(-range, range);
                    Vector3 playerPosition = Vector3.zero;
                    
                    if (SceneSingleton<GameController>.Instance != null)
                    {
                        playerPosition = SceneSingleton<GameController>.Instance.CurrentPlayer.transform.position;
                    }

                    randomPosition = new Vector3(playerPosition.x + randomX, 0, playerPosition.z + randomZ);
                }
            }
            else
            {
                // For Runaway with a supplied point, the destination is adjusted through
                // LevelController.AvailablePath on Level2. On other maps, a raycast is made toward
                // the point.
                if (state == StateID.Runaway)
                {
                    if (mapSceneName == "Level2")
                    {
                        randomPosition = destinationPosition.Value;
                        randomPosition = SceneSingleton<LevelController>.Instance.AvailablePath(randomPosition, transform.position);
                    }
                    else
                    {
                        randomPosition = destinationPosition.Value;
                        Vector3 toDestination = destinationPosition.Value - transform.position;
                        RaycastHit hit;
                        Ray ray = new Ray(transform.position, toDestination);
                        if (Physics.Raycast(ray, out hit))
                        {
                            // When the ray first hits an object named "Borders", the destination
                            // becomes an axis-aligned vector from the world origin. It uses the
                            // dominant component's length on the other axis: toDestination (6,0,2)
                            // has 36 > 4, so it becomes (0,0,6).
                            if (hit.transform.gameObject.name == "Borders")
                            {
                                float perpendicularLength = 0f;

                                if ((toDestination.x * toDestination.x) > (toDestination.z * toDestination.z))
                                {
                                    perpendicularLength = toDestination.x;
                                    randomPosition = Vector3.forward * perpendicularLength;
                                }
                                else
                                {
                                    perpendicularLength = toDestination.z;
                                    randomPosition = Vector3.right * perpendicularLength;
                                }
                            }
                        }
                    }
                }
                else
                {
                    randomPosition = destinationPosition.Value;
                }
            }

            // Straight-line mode needs more than 15 followers, no border within 5 units at the
            // last scan, and a map not marked as full-NavMesh. The destination is held until GoTo
            // reaches it.
            if (playerInstance.FollowersCount > 15 && boundaryAmount <= 0 && Map.IsMapUsingFullNavMesh(mapId) == false)
            {
                usingNavMesh = false;
                this.destinationPosition = randomPosition;
                DisablePathCalculation();
            }
            else
            {
                usingNavMesh = true;
                NavMeshHit hit;
                // Sampling with radius 0 checks whether the point is on the NavMesh on Level4. If
                // it is not, a new random point is drawn and snapped to the mesh within 40 units,
                // keeping only X and Z.
                if (mapSceneName == "Level4" && NavMesh.SamplePosition(randomPosition, out hit, 0f, NavMesh.AllAreas) == false)
                {
                    randomX = Random.Range(-randomPathRadius, randomPathRadius);
                    randomZ = Random.Range(-randomPathRadius, randomPathRadius);
                    randomPosition = new Vector3(randomX, 0, randomZ);
                    NavMesh.SamplePosition(randomPosition, out hit, 40f, NavMesh.AllAreas);
                    randomPosition = new Vector3(hit.position.x, 0, hit.position.z);
                }
                NavMesh.CalculatePath(transform.position, randomPosition, NavMesh.AllAreas, path);
                // Corner 0 is the NPC's own position, so steering starts at corner 1.
                pathIndex = 1;

                int cornersAmount = path.corners.Length;
                if (cornersAmount > 0)
                {
                    // Only paths whose ends are more than 2 units apart (squared 4) lock
                    // recalculation. With two or fewer corners, pathIndex 1 already counts as
                    // finished, so the next GetPath recomputes.
                    float dist = (path.corners[cornersAmount - 1] - path.corners[0]).sqrMagnitude;
                    if (dist > 4f)
                    {
                        DisablePathCalculation();
                    }
                }
            }
        }

        int mask;
        int maskBoundary;

        /// <summary>
        /// Caches layer masks, the Player and buffers, and builds the state machine for the current
        /// mode. It also reads the remote turning scale and the selected map. Later methods rely on
        /// playerInstance and path being set here.
        /// </summary>
        private void Awake()
        {
            mask = LayerMask.GetMask("Movable", "OutsideScreen");
            maskBoundary = LayerMask.GetMask("Border");
            playerInstance = GetComponent<Player>();

            magnetColliders = new Collider[colliderDetectionAmount];
            boundaryColliders = new Collider[boundaryDetectionAmount];
            path = new NavMeshPath();
            detectionTimerCounter = detectionTimer;

            switch (GameController.gameMode)
            {
                case GameController.GameMode.Classic:
                    FSMClassic();
                    break;
                case GameController.GameMode.Stay:
                    FSMStay();
                    break;
            }

            turningRateScale = Five.RemoteVars.Get<float>("ai_turn_rate", "scale");
            mapSceneName = Five.SecurePrefs.GetString("user_map_scene_name");
            mapId = Map.GetMapId(mapSceneName);
        }

        /// <summary>
        /// Patrol chases weak or leaderless followers and flees strong ones. Chase can flee or give
        /// up back to Patrol, and Runaway can switch to Chase or return to Patrol.
        /// </summary>
        void FSMClassic()
        {
            PatrolState patrolState = new PatrolState();
            patrolState.AddTransition(Transition.SawFollowerEnemyWeak, StateID.Chase);
            patrolState.AddTransition(Transition.SawFollowerStandalone, StateID.Chase);
            patrolState.AddTransition(Transition.SawFollowerEnemyStrong, StateID.Runaway);

            ChaseState chaseState = new ChaseState();
            chaseState.AddTransition(Transition.SawFollowerEnemyStrong, StateID.Runaway);
            chaseState.AddTransition(Transition.LostFollower, StateID.Patrol);

            RunawayState runawayState = new RunawayState();
            runawayState.AddTransition(Transition.SawFollowerEnemyWeak, StateID.Chase);
            runawayState.AddTransition(Transition.SawFollowerStandalone, StateID.Chase);
            runawayState.AddTransition(Transition.LostFollower, StateID.Patrol);

            fsm = new FSMSystem();
            fsm.AddState(patrolState);
            fsm.AddState(chaseState);
            fsm.AddState(runawayState);
        }

        /// <summary>
        /// Has no Runaway state: a strong enemy also leads to Chase, and in Chase that transition
        /// maps to Chase itself.
        /// </summary>
        void FSMStay()
        {
            PatrolState patrolState = new PatrolState();
            patrolState.AddTransition(Transition.SawFollowerEnemyWeak, StateID.Chase);
            patrolState.AddTransition(Transition.SawFollowerStandalone, StateID.Chase);
            patrolState.AddTransition(Transition.SawFollowerEnemyStrong, StateID.Chase);

            ChaseState chaseState = new ChaseState();
            chaseState.AddTransition(Transition.LostFollower, StateID.Patrol);
            chaseState.AddTransition(Transition.SawFollowerEnemyStrong, StateID.Chase);

            fsm = new FSMSystem();
            fsm.AddState(patrolState);
            fsm.AddState(chaseState);
        }

        /// <summary>
        /// Difficulty is read here, so it has to be assigned before the first frame to take effect.
        /// followerLayers is sized to the total follower count because DisableRaycastFollowers
        /// indexes it by the player's follower list.
        /// </summary>
        private void Start()
        {
            switch (difficulty)
            {
                case Difficulty.Easy:
                    detectionRadiusModifier = 2.5f;
                    detectionTimer = 2f;
                    velocityModifier = 0.75f;
                    break;
                case Difficulty.Normal:
                    detectionRadiusModifier = 10f;
                    detectionTimer = 0.25f;
                    velocityModifier = 1f;
                    break;
                case Difficulty.Hard:
                    detectionRadiusModifier = 20f;
                    detectionTimer = 0.05f;
                    velocityModifier = 1.125f;
                    break;
            }
            followerLayers = new int[SceneSingleton<GameController>.Instance.TotalFollowers];
        }

        void Update()
        {
            detectionTimerCounter += Time.deltaTime;
            // Overwrites the serialized radius every frame, so the detection area grows with the
            // player's radius.
            detectionRadius = playerInstance.CurrentRadius + detectionRadiusModifier;

            // A target outside the detection radius is dropped at once, unless the condition is
            // TargetPlayerFollowerMore. In that case it is kept for up to 2 s of accumulated time.
            if (nearbyMagnet != null)
            {
                float dist = (nearbyMagnet.transform.position - transform.position).sqrMagnitude;
                if (dist > detectionRadius * detectionRadius)
                {
                    var condition = this.GetCondition();
                    switch (condition)
                    {
                        case Condition.TargetPlayerFollowerMore:
                            {
                                if (runawayTimer < 2f) runawayTimer += Time.deltaTime;
                                else
                                {
                                    nearbyMagnet = null;
                                    runawayTimer = 0f;
                                }
                            }
                            break;
                        default:
                            {
                                nearbyMagnet = null;
                                runawayTimer = 0f;
                            }
                            break;
                    }
                }
            }

            // Draws the detection radius as a debug circle made of segments 0.1 rad apart; it is
            // visible only in the editor and does not affect gameplay.
            float rad = 0f;
            float x = detectionRadius * Mathf.Cos(rad);
            float z = detectionRadius * Mathf.Sin(rad);

            Vector3 circlePoint = (transform.position + new Vector3(x, 0f, z));
            Vector3 firstCirclePoint = circlePoint;

            for (rad = 0.1f; rad < (2 * Mathf.PI); rad += 0.1f)
            {
                x = detectionRadius * Mathf.Cos(rad);
                z = detectionRadius * Mathf.Sin(rad);
                Vector3 nextCirclePoint = (transform.position + new Vector3(x, 0f, z));
                Debug.DrawLine(circlePoint, nextCirclePoint);

                circlePoint = nextCirclePoint;
            }
            Debug.DrawLine(circlePoint, firstCirclePoint);

            timerSinceGameNotStarted += Time.deltaTime;
            if (SceneSingleton<GameController>.Instance.GameStarted)
            {
                timerSinceGameStarted += Time.deltaTime;
                // Nothing moves until InitialStart has run. After that, the spawn phase runs GoTo,
                // and then the state machine, Collide and Detect take over.
                if (isCalculatedPathTargetSpawnPosition)
                {
                    if (isDoneTargetSpawnPosition)
                    {
                        fsm.CurrentState.Act(this);
                        fsm.CurrentState.Reason(this);

                        Collide();
                        Detect();
                    }
                    else
                    {
                        // The spawn phase ends early once the player has any follower. The
                        // player's radius serves as the arrival distance.
                        if (playerInstance.FollowersCount > 0)
                        {
                            isDoneTargetSpawnPosition = true;
                        }
                        GoTo(playerInstance.CurrentRadius);
                    }
                }
            }

        }

        /// <summary>
        /// Called from NPCManager.Setup after TargetSpawnPosition is set. It resets the spawn phase
        /// and forces a path to that target.
        /// </summary>
        public void InitialStart()
        {
            isDoneTargetSpawnPosition = false;
            EnablePathCalculation();
            GetPath(targetSpawnPosition);
            isCalculatedPathTargetSpawnPosition = true;
        }

        public void Detect()
        {
            state = fsm.CurrentState.ID;

            // Every lastPositionCheckDelay seconds, the current position is saved for Collide's
            // stuck test.
            if (Time.time > lastPositionCheckStartTimer + lastPositionCheckDelay)
            {
                if (playerPreviousLevel != playerInstance.CurrentLevel)
                {
                    playerPreviousLevel = playerInstance.CurrentLevel;
                }
                lastPosition = transform.position;
                lastPositionCheckStartTimer = Time.time; 
            }

            if (detectionTimerCounter >= detectionTimer)
            {
                // Subtracting the interval instead of zeroing it keeps the average scan rate
                // steady when frames overshoot.
                detectionTimerCounter -= detectionTimer;

                // The own player and its followers are moved to Ignore Raycast, which the mask
                // excludes, so the overlap cannot return them. The next call restores their layers
                // immediately.
                DisableRaycastFollowers(playerInstance);

                int amount = Physics.OverlapSphereNonAlloc(transform.position, detectionRadius, magnetColliders, mask);

                EnableRaycastFollower(playerInstance);

                boundaryAmount = Physics.OverlapSphereNonAlloc(transform.position, 5f, boundaryColliders, maskBoundary);

                if (amount > 0)
                {
                    float smallestDist = float.MaxValue;
                    int smallestDistIndex = int.MaxValue;

                    for (int i = 0; i < amount; i++)
                    {
                        // Each hit is expected to carry either a FollowerComponent or a
                        // DetectionComponent; the leader is read from whichever is present.
                        var followerComponent = magnetColliders[i].GetComponent<FollowerComponent>();
                        Player player;
                        if (followerComponent != null)
                        {
                            player = followerComponent.currentLeader;
                        }
                        else
                        {
                            DetectionComponent detectionComponent = magnetColliders[i].GetComponent<DetectionComponent>();
                            player = detectionComponent.currentLeader;
                        }

                        if (player == playerInstance)
                        {
                            continue;
                        }

                        // Candidates with a leader are skipped when this NPC has no followers,
                        // when the leader has none, or when both are on the same level. Leaderless
                        // candidates are always eligible.
                        if (player != null)
                        {
                            if (playerInstance.FollowersCount == 0)
                            {
                                continue;
                            }

                            if (player.FollowersCount == 0)
                            {
                                continue;
                            }

                            if (player.CurrentLevel == playerInstance.CurrentLevel)
                            {
                                continue;
                            }
                        }

                        float dist = (magnetColliders[i].transform.position - transform.position).sqrMagnitude;

                        if (player != null)
                        {
                            if (player.CurrentLevel < playerInstance.CurrentLevel)
                            {
                                // A lower-level leader is eligible only if its followers reach own
                                // / ((10 × (own/2 + 50)) / 100) in integer math, and then its
                                // squared distance is divided by 8 so it is preferred. For own =
                                // 40: 40 / 7 = 5, so it needs at least 5. The divisor is never
                                // below 5.
                                if (player.FollowersCount >= PlayerInstance.FollowersCount / ((10 * ((PlayerInstance.FollowersCount / 2) + 50)) / 100))
                                {
                                    dist = dist / 8;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                        }

                        if (smallestDist > dist)
                        {
                            smallestDist = dist;
                            smallestDistIndex = i;
                        }
                    }

                    if (smallestDistIndex < int.MaxValue)
                    {
                        // If the closest hit has only a DetectionComponent, GetComponent returns
                        // null and the target is cleared. If nothing qualified, the previous
                        // target stays.
                        nearbyMagnet = magnetColliders[smallestDistIndex].GetComponent<FollowerComponent>();
                    }
                }
            }
        }

        /// <summary>
        /// Sums the straight segments of a freshly computed path, leaving the path field untouched.
        /// It returns 0 when fewer than two corners come back.
        /// </summary>
        public float GetDistance(Vector3 targetPosition)
        {
            NavMeshPath path = new NavMeshPath();

            float totalDistance = 0f;
            NavMesh.CalculatePath(transform.position, targetPosition, NavMesh.AllAreas, path);
            if (path.corners.Length < 2)
                return 0;

            Vector3 previousCorner = path.corners[0];
            for (int i = 1; i < path.corners.Length; i++)
            {
                Vector3 currentCorner = path.corners[i];
                totalDistance += (previousCorner - currentCorner).magnitude;
                previousCorner = currentCorner;
            }

            return totalDistance;
        }

        /// <summary>
        /// Performs one steering step per call. It eases the yaw toward the target and moves along
        /// the current forward axis, so the NPC curves rather than snapping. Reaching the target
        /// within magnitudeTreshold re-enables GetPath.
        /// </summary>
        public void GoTo(float magnitudeTreshold)
        {
            if (!usingNavMesh)
            {
                // In straight-line mode, the first call during the spawn phase only ends that
                // phase and allows a new path, without moving.
                if (!isDoneTargetSpawnPosition)
                {
                    isDoneTargetSpawnPosition = true;
                    EnablePathCalculation();
                    return;
                }

                Vector3 targetDirection = Vector3.zero;
                float angle = 0f;
                Quaternion rotation = Quaternion.identity;

                float dist = (destinationPosition - transform.position).sqrMagnitude;

                if (dist < magnitudeTreshold * magnitudeTreshold)
                {
                    EnablePathCalculation();
                    return;
                }

                targetDirection = (destinationPosition - transform.position).normalized;

                // Atan2(x, z) gives the yaw with 0° along +Z; a direction of (1,0,0) yields 90°.
                angle = Mathf.Atan2(targetDirection.x, targetDirection.z) * 180 / Mathf.PI;

                Vector3 direction = PlayerInstance.Transform.forward.normalized;

                rotation = Quaternion.Euler(0f, angle, 0f);
                PlayerInstance.Transform.rotation = Quaternion.Lerp(
                    PlayerInstance.Transform.rotation,
                    rotation, Time.deltaTime * turningRateModifier * turningRateScale
                );

                PlayerInstance.Move(direction * velocityModifier);
            }
            else
            {
                // Partial or invalid paths leave the NPC without movement from this call.
                if (path.status == NavMeshPathStatus.PathComplete)
                {
                    Vector3 targetDirection = Vector3.zero;
                    float angle = 0f;
                    Quaternion rotation = Quaternion.identity;

                    if (Path.corners.Length > 0 && pathIndex < Path.corners.Length)
                    {
                        float dist = (Path.corners[PathIndex] - transform.position).sqrMagnitude;

                        if (dist < magnitudeTreshold * magnitudeTreshold)
                        {
                            // Advances to the next corner. Passing the last corner ends the spawn
                            // phase and lets GetPath choose a new destination.
                            pathIndex++;
                            if (pathIndex == Path.corners.Length)
                            {
                                if (!isDoneTargetSpawnPosition)
                                {
                                    isDoneTargetSpawnPosition = true;
                                }
                                EnablePathCalculation();
                                return;
                            }
                        }

                        targetDirection = (Path.corners[PathIndex] - transform.position).normalized;

                        angle = Mathf.Atan2(targetDirection.x, targetDirection.z) * 180 / Mathf.PI;

                        Vector3 direction = PlayerInstance.Transform.forward.normalized;

                        rotation = Quaternion.Euler(0f, angle, 0f);
                        PlayerInstance.Transform.rotation = Quaternion.Lerp(
                            PlayerInstance.Transform.rotation,
                            rotation, Time.deltaTime * turningRateModifier * turningRateScale
                        );

                        PlayerInstance.Move(direction * velocityModifier);
                    }
                }
            }
        }

        /// <summary>
        /// Accumulates time while the NPC stays within about 1.41 units (squared 2) of the last
        /// sampled position. After collisionTimer seconds it allows a new path and restarts the
        /// count.
        /// </summary>
        public void Collide()
        {
            float dist = (transform.position - lastPosition).sqrMagnitude;
            if (dist < 2f)
            {
                collisionTimerCounter += Time.deltaTime;
            }
            else
            {
                collisionTimerCounter = 0f;
            }

            if (collisionTimerCounter > collisionTimer)
            {
                EnablePathCalculation();
                collisionTimerCounter = 0;
            }
        }

        int playerLayer;
        /// <summary>
        /// Layers saved by DisableRaycastFollowers, in the same order as the player's follower
        /// list.
        /// </summary>
        int[] followerLayers;

        /// <summary>
        /// Scene name read from SecurePrefs; GetPath compares it with specific level names, and
        /// mapId is derived from it.
        /// </summary>
        string mapSceneName;
        string mapId;
        /// <summary>
        /// Restoring the layers correctly requires the follower list to be unchanged between this
        /// call and EnableRaycastFollower.
        /// </summary>
        void DisableRaycastFollowers(Player player)
        {
            playerLayer = player.gameObject.layer;
            player.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
            for (int i = 0; i < player.FollowersList.Count; i++)
            {
                followerLayers[i] = player.FollowersList[i].gameObject.layer;
                player.FollowersList[i].gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
            }
        }

        public void EnableRaycastFollower(Player player)
        {
            player.gameObject.layer = playerLayer;
            for (int i = 0; i < player.FollowersList.Count; i++)
            {
                player.FollowersList[i].gameObject.layer = followerLayers[i];
            }
        }

        public NavMeshPath Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }

        /// <summary>
        /// Index of the corner GoTo is currently steering toward.
        /// </summary>
        public int PathIndex
        {
            get
            {
                return pathIndex;
            }
            set
            {
                pathIndex = value;
            }
        }
    }
}
