/*
 * Watches walls that can be knocked over and removes the ones that stay tipped. Each frame it
 * reads each wall's local rotation on its configured axis. Past 45 degrees from its start
 * rotation, the wall stops blocking players and a timer runs; after more than 2 seconds tipped,
 * the wall is queued for removal. A wall that comes back upright is made solid again and its timer
 * is reset. Queued walls are deactivated at the end of each update.
 */
using System.Collections.Generic;
using UnityEngine;
using Unity.Entities;
using Unity.Mathematics;
using Five;

namespace Follower
{
    public class WallSystem : ComponentSystem
    {
        public struct Filter
        {
            public readonly int Length;
            public ComponentArray<Wall> data;
        }

        [Inject] private Filter filter;

        private readonly float angleTreshold = 45f;
        private readonly float durationDestroy = 2;

        private List<GameObject> destroyedObjects;

        private GameController gameController;
        private MissionManager missionManager;

        protected override void OnUpdate()
        {
            // The controller and mission manager are fetched lazily, one per frame, and that frame
            // does nothing else.
            if(gameController == null)
            {
                gameController = SceneSingleton<GameController>.Instance;
                return;
            }

            if(missionManager == null)
            {
                missionManager = SceneSingleton<MissionManager>.Instance;
                return;
            }

            float dt = Time.deltaTime;

            for (int i = 0; i < filter.Length; i++)
            {
                if (filter.data[i] != null)
                {
                    Wall wall = filter.data[i];
                    float angleInitial = 0;

                    // Only the axis named by wall.direction is compared, against the same
                    // component of the wall's start rotation.
                    switch (wall.direction)
                    {
                        // Determine direction
                        case Wall.Direction.x:
                            angleInitial = wall.startRotation.x;
                            CheckAngle(filter.data[i].transform.localEulerAngles.x, angleInitial, wall, filter.data[i].transform.gameObject, dt);
                            break;
                        case Wall.Direction.y:
                            angleInitial = wall.startRotation.y;
                            CheckAngle(filter.data[i].transform.localEulerAngles.y, angleInitial, wall, filter.data[i].transform.gameObject, dt);
                            break;
                        case Wall.Direction.z:
                            angleInitial = wall.startRotation.z;
                            CheckAngle(filter.data[i].transform.localEulerAngles.z, angleInitial, wall, filter.data[i].transform.gameObject, dt);
                            break;
                    }

                    if (wall.isEnabled) continue;
                }
            }

            // Deactivation runs after the scan, so a wall queued this frame is hidden in the same
            // frame.
            if(destroyedObjects != null)
            {
                foreach (GameObject obj in destroyedObjects)
                {
                    if (obj == null) continue;

                    if (obj.activeSelf)
                        obj.SetActive(false);
                }
            }
        }

        private void CheckAngle(float angle, float angleInitial, Wall wallData, GameObject wallObject, float dt)
        {
            // Unity reports local euler angles in 0–360, so the offset is folded into a signed
            // value. Start 10 and current 350 give 340, folded to -20, which counts as upright;
            // current 80 gives 70, which is past the threshold.
            angle -= angleInitial;
            angle = angle > 180 ? angle - 360 : angle;

            if (angle < -angleTreshold || angle > angleTreshold)
            {
                if (wallData.isEnabled)
                    DisablePlayerCollision(wallData);

                // The timer counts seconds of continuous tilt, because any upright frame resets
                // it.
                wallData.CounterDestroy += dt;

                if (wallData.CounterDestroy > durationDestroy)
                {
                    Annihilate(wallObject);
                }
            }
            else
            {
                if (!wallData.isEnabled)
                    EnablePlayerCollision(wallData);

                if (wallData.CounterDestroy > 0)
                    wallData.CounterDestroy = 0;
            }
        }

        private void Annihilate(GameObject wallObject)
        {
            if (destroyedObjects == null)
                destroyedObjects = new List<GameObject>();

            // Mission credit is given only while the wall is still active and was hit by a player.
            // After the end-of-update deactivation, later calls give no credit.
            if (wallObject.activeSelf)
            {
                Wall wall = wallObject.GetComponent<Wall>();

                if (wall != null && wall.isHitByPlayer)
                {
                    missionManager.PlayerDestroyWall();
                    wall.isEnabled = false;
                }
            }

            destroyedObjects.Add(wallObject);
        }

        private void DisablePlayerCollision(Wall wall)
        {
            wall.isEnabled = false;
            // Collision with players is toggled by switching layers; the Default layer restores
            // it.
            wall.gameObject.layer = LayerMask.NameToLayer("IgnorePlayerCollision");
        }

        public void EnablePlayerCollision(Wall wall)
        {
            wall.isEnabled = true;
            wall.gameObject.layer = LayerMask.NameToLayer("Default");
        }
    }
}
