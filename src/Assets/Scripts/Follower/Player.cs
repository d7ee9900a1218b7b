/*
 * Drives one leader character in a follower-collecting game. It owns a set of followers, derives
 * its level from how many it holds, and keeps its physics, detection range, radius circle, arrow
 * and name tag in step with that level every frame. AddFollower and RemoveFollower feed
 * UpdateRadius, which picks the level from the levelUpData thresholds, sets mass and detection
 * radius, tweens scale and raises OnLevelUp or OnLevelDown. Move stores a direction that Update
 * turns into velocity, and DisableAllFunctionality and EnableAllFunctionality gate movement,
 * rotation and detection. KillPlayer hides the character and raises OnKilled, while Revive
 * repositions it and regathers free followers up to its best count.
 */
using DG.Tweening;
using Five;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Follower
{
	public class Player : MonoBehaviour
	{
		/// <summary>
		/// Settings for one level, read by index. UpdateRadius treats followersCount as the minimum
		/// number of followers needed to reach that level.
		/// </summary>
		[System.Serializable]
		public struct LevelUpData
		{
			public float radiusPerLevel;
			public int followersCount;
			public float scale;
			public float mass;
			/// <summary>
			/// Fraction of GameController's PlayerBaseSpeed used as movement speed at this level.
			/// </summary>
			[Range(0, 1)]
			public float percentageFromBaseSpeed;
		}

		#region Events

		public class OnKilledEvent : UnityEvent<Player> { }

		[HideInInspector]
		public OnKilledEvent OnKilled = new OnKilledEvent();
		[HideInInspector]
		public UnityEvent OnLevelUp;
		[HideInInspector]
		public UnityEvent OnLevelDown;

		#endregion

		[SerializeField]
		private SpriteRenderer radiusSpriteRenderer;
		[SerializeField]
		private SpriteRenderer arrowSpriteRenderer;
		[SerializeField]
		private GameObject meshSkull;
		[SerializeField]
		private GameObject meshTrophy;
		[SerializeField]
		public TMPro.TextMeshPro textName;
		[SerializeField]
		public SpriteRenderer backgroundName;
		[SerializeField]
		private AudioClip followerSFX;

		[Header("Particle")]
		public GameObject particleLevelUp;
		public GameObject particleDead;

		[Header("Level Up Data")]
		public LevelUpData[] levelUpData;
		/// <summary>
		/// Index into levelUpData and the value CurrentLevel reports; only UpdateRadius changes it
		/// after startup.
		/// </summary>
		private int currentLevelUpDataIndex = 0;
		private string playerName;
		private bool isBot;
		private bool isOnScreen = false;
		/// <summary>
		/// Set by the first AddFollower and never cleared here; KillPlayer() does nothing until it
		/// is true.
		/// </summary>
		private bool previouslyHasFollower = false;
		/// <summary>
		/// Peak number of followers held at once; Revive regathers up to this many.
		/// </summary>
		private int highestFollowerCount = 0;

		public int killCount = 0;
		public string killedBy = null;

		//cosmetics
		private string bodyId = null;
		private string hairId = null;
		private string clotheId = null;

		private Vector3 currentDir = Vector3.forward;
		private bool isMoving = false;

		/// <summary>
		/// Stays false until EnableAllFunctionality runs. While it is false, Move is ignored and
		/// RotateMesh acts only when told to skip the check.
		/// </summary>
		private bool isFunctionalityEnabled = false;

		/// <summary>
		/// Time of the last follower sound, used to space sounds at least 0.1 seconds apart.
		/// </summary>
		private float sfxDelayTimer = 0;

		#region Properties

		/// <summary>
		/// Every value is true, so the dictionary works as a fast membership set alongside
		/// FollowersList, which keeps insertion order.
		/// </summary>
		public System.Collections.Generic.Dictionary<FollowerComponent, bool> FollowersDict { get => followersDict; }
		public List<FollowerComponent> FollowersList { get => followersList; }
		public Transform Transform { get => meshInstance; }
		public Vector3 CurrentDirection { get => currentDir; }
		public Color RankColor { get => rankColor; }
		public bool IsOnScreen { get => isOnScreen; }

		public int FollowersCount
		{
			get
			{
				return followersDict.Count;
			}
		}
		public int CurrentLevel
		{
			get
			{
				return currentLevelUpDataIndex;
			}
		}
		public float CurrentRadius
		{
			get
			{
				return levelUpData[currentLevelUpDataIndex].radiusPerLevel;
			}
		}
		public Rigidbody Rigidbody { get => rb; }
		public string PlayerName { get => playerName; }
		public bool IsBot { get => isBot; }
		/// <summary>
		/// Follower count needed for the next level, or -1 when the current level is the last
		/// entry.
		/// </summary>
		public int NextLevelUpAmount
		{
			get
			{
				if (currentLevelUpDataIndex + 1 < levelUpData.Length)
					return levelUpData[currentLevelUpDataIndex + 1].followersCount;

				return -1;
			}
		}

		public int HighestFollowerCount { get => highestFollowerCount; }
		#endregion

		private System.Collections.Generic.Dictionary<FollowerComponent, bool> followersDict;
		private List<FollowerComponent> followersList;
		private Rigidbody rb;
		private LineRenderer lineRenderer;
		private DetectionComponent detectionData;
		private Color rankColor;
		public Color radiusColor;
		private Transform meshContainer;
		private Transform meshInstance;
		private Transform clotheInstance;
		private Transform hairInstance;
		private Vector2[] hairUVs;
		private Renderer clotheRenderer;
		private Vector3 circleToArrowOffset;

		/// <summary>
		/// Tween for the latest level change, kept so that a new change can complete it first.
		/// </summary>
		private Sequence sequenceOnLevelChanged;

		/// <summary>
		/// Clears outside listeners so they do not outlive this object.
		/// </summary>
		private void OnDestroy()
		{
			OnLevelUp.RemoveAllListeners();
			OnLevelDown.RemoveAllListeners();
			OnKilled.RemoveAllListeners();
		}
		/// <summary>
		/// Unity calls these when a renderer on this object enters or leaves any camera's view. The
		/// name tag and rank indicator skip their per-frame work while IsOnScreen is false.
		/// </summary>
		private void OnBecameVisible()
		{
			isOnScreen = true;
		}
		private void OnBecameInvisible()
		{
			isOnScreen = false;
		}
		private void Awake()
		{
			rb = GetComponentInChildren<Rigidbody>();
			lineRenderer = GetComponent<LineRenderer>();
			detectionData = GetComponent<DetectionComponent>();

			followersDict = new System.Collections.Generic.Dictionary<FollowerComponent, bool>();
			followersList = new List<FollowerComponent>();

			// The radius sprite is detached so that scale tweens on this object do not resize it.
			// UpdateSpriteRadiusPosition moves it each frame instead, and the arrow rides along as
			// its child.
			radiusSpriteRenderer.transform.SetParent(null);
			arrowSpriteRenderer.transform.SetParent(radiusSpriteRenderer.transform);

			// Applies level-0 settings at startup, because UpdateRadius only touches mass,
			// detection and scale when the level index changes.
			rb.mass = levelUpData[currentLevelUpDataIndex].mass;

			meshSkull.SetActive(false);
			meshTrophy.SetActive(false);

			UpdateDetectionRadius();
			UpdateSpriteRadiusScale();
			DrawRadius();
		}
		/// <summary>
		/// Spawns a death burst and an emote at the given player's position, but only when at least
		/// one side of the encounter is not a bot. Both scale with the level's scale value: a scale
		/// of 1.5 gives a burst of 2.5 and an emote of 1.9, set one unit above.
		/// </summary>
		public void KillPlayer(Player player)
		{
			if (!player.IsBot || !IsBot)
			{
				GameObject particle = Spawner.Instance.Spawn("dead");
				particle.transform.SetParent(GameController.Instance.transform);
				particle.transform.position = player.transform.position;
				particle.transform.localScale = Vector3.one + (Vector3.one * GameController.Instance.CurrentPlayer.levelUpData[CurrentLevel].scale);

				GameObject emote = Spawner.Instance.Spawn("dead_emote");
				emote.transform.SetParent(GameController.Instance.transform);
				emote.transform.position = player.transform.position + Vector3.up * 1;
				emote.transform.localScale = Vector3.one + (Vector3.one * 0.6f * GameController.Instance.CurrentPlayer.levelUpData[CurrentLevel].scale);
			}
		}
		/// <summary>
		/// Leaders that never held a follower are ignored. The radius sprite and arrow sit outside
		/// this object's hierarchy, so they are hidden separately before OnKilled is raised and the
		/// object is deactivated.
		/// </summary>
		public void KillPlayer()
		{
			if (!previouslyHasFollower)
				return;

			if (arrowSpriteRenderer != null)
				arrowSpriteRenderer.gameObject.SetActive(false);
			if (radiusSpriteRenderer != null)
				radiusSpriteRenderer.gameObject.SetActive(false);

			OnKilled?.Invoke(this);

			gameObject.SetActive(false);
		}
		/// <summary>
		/// Treats the first child as the mesh container. The body goes under it, and clothes and
		/// hair go under the body, all reset to the parent's origin and unit scale.
		/// </summary>
		public void SetPlayerMesh(GameObject meshInstance, GameObject clothesInstance, GameObject hairInstance)
		{
			this.meshContainer = transform.GetChild(0);

			this.meshInstance = meshInstance.transform;
			meshInstance.transform.SetParent(this.meshContainer);
			meshInstance.transform.localPosition = Vector3.zero;
			meshInstance.transform.localScale = Vector3.one;

			if (clothesInstance != null)
			{
				this.clotheInstance = clothesInstance.transform;
				this.clotheRenderer = this.clotheInstance.GetComponent<Renderer>();

				clothesInstance.transform.SetParent(meshInstance.transform);
				clothesInstance.transform.localPosition = Vector3.zero;
				clothesInstance.transform.localScale = Vector3.one;
			}

			if (hairInstance != null)
			{
				this.hairInstance = hairInstance.transform;

				hairInstance.transform.SetParent(meshInstance.transform);
				hairInstance.transform.localPosition = Vector3.zero;
				hairInstance.transform.localScale = Vector3.one;

				MeshFilter hairMeshFilter = hairInstance.GetComponent<MeshFilter>();

				if (hairMeshFilter != null)
				{
					// Saves the hair's UVs so that UpdateFollowerMesh can give each follower's
					// hair the same texture mapping; reading mesh gives this object its own mesh
					// instance.
					Mesh mesh = hairMeshFilter.mesh;
					this.hairUVs = mesh.uv;
				}
			}
		}
		public void SetBodyPartsID(string bodyId, string hairId, string clotheId)
		{
			this.bodyId = bodyId;
			this.hairId = hairId;
			this.clotheId = clotheId;
		}
		public void SetPlayerName(string name)
		{
			this.playerName = name;
			textName.text = name;
			// Sizes the name background to a quarter of the text's pixel rect in each dimension.
			backgroundName.size = textName.GetPixelAdjustedRect().size / 4;
		}
		public void SetRankColor(Color color)
		{
			this.rankColor = color;
		}
		public void SetSpriteRadius(Color color, Color opacity, int sortOrder)
		{
			textName.color = color;
			textName.sortingOrder = 100;
			this.radiusColor = color;
			this.lineRenderer.startColor = color;
			this.lineRenderer.endColor = color;

			radiusSpriteRenderer.color = opacity;
			radiusSpriteRenderer.sortingOrder = sortOrder;
			arrowSpriteRenderer.color = color;
			arrowSpriteRenderer.sortingOrder = sortOrder;

			// Registers the detached radius sprite with GameController, since it no longer sits
			// under this object.
			GameController.Instance.AddToInstantiatedList(radiusSpriteRenderer.gameObject);
		}
		/// <summary>
		/// Bots never show the direction arrow, and UpdateArrow also returns early for them.
		/// </summary>
		public void SetBot(bool isBot)
		{
			this.isBot = isBot;

			if (isBot)
			{
				arrowSpriteRenderer.gameObject.SetActive(false);
			}
		}
		/// <summary>
		/// Adding a follower that is already held does nothing. For human players the pickup sound
		/// plays at most once per 0.1 seconds, and the camera offset follows the new count. The
		/// follower is then dressed in this player's clothes and hair, and the level is recomputed.
		/// </summary>
		public void AddFollower(FollowerComponent follower, bool withSound = true)
		{
			if (this.followersDict.ContainsKey(follower))
				return;

			if (withSound)
			{
				if (!this.isBot && (Time.time - sfxDelayTimer) >= 0.1f)
				{
					AudioManager.Instance.Play(followerSFX);
					sfxDelayTimer = Time.time;
				}
			}

			// From here on, KillPlayer() is allowed to act.
			previouslyHasFollower = true;

			this.followersDict.Add(follower, true);
			this.followersList.Add(follower);

			if (FollowersCount > highestFollowerCount)
				highestFollowerCount = FollowersCount;

			if (!isBot)
				CameraController.Instance.UpdateOffset(FollowersCount);

			UpdateFollowerMesh(follower.gameObject);
			UpdateRadius();
			UpdateSpriteRadiusScale();
		}
		/// <summary>
		/// Removing a follower that is not held does nothing. The level is recomputed afterwards,
		/// so losing followers can drop a level. The follower's appearance is left unchanged.
		/// </summary>
		public void RemoveFollower(FollowerComponent follower, bool withSound = true)
		{
			if (!this.followersDict.ContainsKey(follower))
				return;

			if (withSound)
			{
				if (!this.isBot && (Time.time - sfxDelayTimer) >= 0.1f)
				{
					AudioManager.Instance.Play(followerSFX);
					sfxDelayTimer = Time.time;
				}
			}

			this.followersDict.Remove(follower);
			this.followersList.Remove(follower);
			if (!isBot)
				CameraController.Instance.UpdateOffset(FollowersCount);
			UpdateRadius();
			UpdateSpriteRadiusScale();
		}
		/// <summary>
		/// Keeps the current height and moves only on X and Z. Followers without a leader are
		/// claimed in list order until highestFollowerCount is reached; with a peak of 8, the first
		/// 8 free followers are taken and the loop stops at the ninth.
		/// </summary>
		public void Revive(Vector3 pos)
		{
            transform.position = new Vector3(pos.x, transform.position.y, pos.z);

            int followerCount = 0;

            for (int i = 0; i < GameController.Instance.AllFollowers.Count; i++)
            {
                FollowerComponent followerComponent = GameController.Instance.AllFollowers[i];

                if (followerComponent.currentLeader == null)
                {
                    if (followerCount < highestFollowerCount)
                    {
                        followerCount++;

                        // Added first so that CurrentRadius on the next line already reflects the
                        // level the growing count reaches.
                        AddFollower(followerComponent, false);
                        // Picks a random point within the current radius and moves it from the XY
                        // unit circle onto the XZ plane.
                        Vector3 unitCirclePos = Random.insideUnitCircle * CurrentRadius;
                        unitCirclePos = new Vector3(unitCirclePos.x, 0, unitCirclePos.y);
                        followerComponent.transform.position = (transform.position + unitCirclePos);
                        // Sends the follower toward the player's center at FollowerBaseSpeed and
                        // turns it into a solid, physics-driven body led by this player.
                        followerComponent.rb.velocity = (transform.position - followerComponent.rb.transform.position).normalized * GameController.Instance.FollowerBaseSpeed;
                        followerComponent.rb.isKinematic = false;
                        followerComponent.col.isTrigger = false;
                        followerComponent.currentLeader = this;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            if (arrowSpriteRenderer != null)
				arrowSpriteRenderer.gameObject.SetActive(true);
			if (radiusSpriteRenderer != null)
				radiusSpriteRenderer.gameObject.SetActive(true);

			gameObject.SetActive(true);

			// Revive ends by turning movement, rotation and detection back on, in case
			// DisableAllFunctionality turned them off.
			EnableAllFunctionality();
		}
		/// <summary>
		/// Only stores the direction and makes the body non-kinematic; Update applies the velocity
		/// each frame.
		/// </summary>
		public void Move(Vector3 dir)
		{
			if (!isFunctionalityEnabled)
				return;
			rb.isKinematic = false;
			currentDir = dir;

			isMoving = true;
		}

		/// <summary>
		/// Unlike Move, this works even while functionality is off, and DisableAllFunctionality
		/// calls it.
		/// </summary>
		public void StopMove()
		{
			if (rb == null)
				return;
			rb.isKinematic = true;
			rb.velocity = Vector3.zero;
			isMoving = false;
		}
		public void RotateMesh(Vector3 dir, bool withoutCheck = false)
		{
			if (!isFunctionalityEnabled)
			{
				if (!withoutCheck)
					return;
			}

			// A zero direction is skipped because LookRotation cannot build a facing from it.
			if (dir == Vector3.zero)
				return;

			meshInstance.localRotation = Quaternion.LookRotation(dir);
		}
		public void RotateMesh(Quaternion rotation, bool withoutCheck = false)
		{
			if (!isFunctionalityEnabled)
			{
				if (!withoutCheck)
					return;
			}

			meshInstance.localRotation = rotation;
		}
		public void DisableAllFunctionality()
		{
			StopMove();
			this.isFunctionalityEnabled = false;
			detectionData.isDetectionEnabled = false;
		}
		public void EnableAllFunctionality()
		{
			this.isFunctionalityEnabled = true;
			detectionData.isDetectionEnabled = true;
		}
		/// <summary>
		/// Copies this player's clothes and hair onto a follower. A part is replaced when the
		/// follower has none or its id differs: the old part is destroyed and this player's part is
		/// cloned under the follower's first child, turned -90 degrees on X. A matching part is
		/// kept. If this player has no part of that kind, the follower's entry is set to null.
		/// </summary>
		private void UpdateFollowerMesh(GameObject follower)
		{
			FollowerBodyParts followerBodyParts = follower.GetComponent<FollowerBodyParts>();

			if (followerBodyParts != null)
			{
				Renderer clotheRend = null;
				bool needReplaceClothe = false;

				if (followerBodyParts.ClotheGameObject == null)
				{
					needReplaceClothe = true;
				}
				else
				{
					if (followerBodyParts.ClotheId != this.clotheId)
					{
						Destroy(followerBodyParts.ClotheGameObject);
						needReplaceClothe = true;
					}
				}

				if (needReplaceClothe && clotheInstance != null)
				{
					clotheRend = Instantiate(clotheInstance.gameObject).GetComponent<Renderer>();
					clotheRend.transform.SetParent(follower.transform.GetChild(0));
					clotheRend.transform.localPosition = Vector3.zero;
					clotheRend.transform.localScale = Vector3.one;
					clotheRend.transform.localRotation = Quaternion.Euler(-90, 0, 0);
				}
				else if (!needReplaceClothe)
				{
					clotheRend = followerBodyParts.ClotheGameObject.GetComponent<Renderer>();
				}

				// The clothes share this player's material, so followers match the player's
				// clothing texture.
				if (clotheRend != null)
					clotheRend.sharedMaterial = clotheRenderer.sharedMaterial;

				followerBodyParts.SetClothe(this.clotheId, clotheRend != null ? clotheRend.gameObject : null);

				Transform hairInst = null;
				bool needReplaceHair = false;

				if (followerBodyParts.HairGameObject == null)
				{
					needReplaceHair = true;
				}
				else
				{
					if (followerBodyParts.HairId != this.hairId)
					{
						Destroy(followerBodyParts.HairGameObject);
						needReplaceHair = true;
					}
				}

				if (needReplaceHair && hairInstance != null)
				{
					hairInst = Instantiate(hairInstance.gameObject).transform;
					hairInst.transform.SetParent(follower.transform.GetChild(0));
					hairInst.transform.localPosition = Vector3.zero;
					hairInst.transform.localScale = Vector3.one;
					hairInst.transform.localRotation = Quaternion.Euler(-90, 0, 0);
					hairInst.name = "hair";
				}
				else if (!needReplaceHair)
				{
					hairInst = followerBodyParts.HairGameObject.transform;
				}

				MeshFilter hairMeshFilter = hairInst != null ? hairInst.GetComponent<MeshFilter>() : null;

				if (hairMeshFilter != null)
				{
					if (hairUVs != null)
					{
						// Overwrites the follower hair's UVs with this player's saved UVs, on the
						// follower's own mesh instance.
						Mesh mesh = hairMeshFilter.mesh;
						mesh.uv = this.hairUVs;
					}
				}

				followerBodyParts.SetHair(this.hairId, hairInst != null ? hairInst.gameObject : null);
			}
		}
		/// <summary>
		/// The visual helpers run every frame whether or not the player moves. While moving,
		/// velocity is then set every frame, overriding whatever the physics left.
		/// </summary>
		void Update()
		{
			DrawRadius();
			UpdateSpriteRadiusPosition();
			UpdateArrow();
			UpdateTextName();
			UpdateRankIndicatorRotation();

			if (!isMoving)
				return;

			float percentage = levelUpData[CurrentLevel].percentageFromBaseSpeed;

			// Speed is the base speed times the level's fraction; a base of 10 and 0.8 gives 8
			// along currentDir.
			rb.velocity = currentDir * GameController.Instance.PlayerBaseSpeed * percentage;
		}
		private void UpdateTextName()
		{
			if (!IsOnScreen)
				return;

			// Looks at the point mirrored through the text away from the camera. The text's
			// forward then points away from the camera, so it reads unflipped.
			textName.transform.LookAt(textName.transform.position - (Five.SceneSingleton<CameraController>.Instance.MainCamera.transform.position - textName.transform.position));
			backgroundName.transform.LookAt(textName.transform.position - (Five.SceneSingleton<CameraController>.Instance.MainCamera.transform.position - textName.transform.position));
		}
		private void UpdateRankIndicatorRotation()
		{
			if (!IsOnScreen)
				return;

			if (meshTrophy.activeSelf)
			{
				// Spins at 90 degrees per second around Y while held at -90 on X.
				meshTrophy.transform.rotation = Quaternion.Euler(-90, meshTrophy.transform.eulerAngles.y + 90 * Time.deltaTime, meshTrophy.transform.eulerAngles.z);
			}

			if (meshSkull.activeSelf)
			{
				meshSkull.transform.rotation = Quaternion.Euler(-90, meshSkull.transform.eulerAngles.y + 90 * Time.deltaTime, meshSkull.transform.eulerAngles.z);
			}
		}
		public void ShowTrophy()
		{
			meshSkull.SetActive(false);
			meshTrophy.SetActive(true);
		}
		public void ShowSkull()
		{
			meshTrophy.SetActive(false);
			meshSkull.SetActive(true);
		}
		public void HideSkull()
		{
			meshSkull.SetActive(false);
		}
		public void HideTrophy()
		{
			meshTrophy.SetActive(false);
		}
		/// <summary>
		/// Takes the direction from the mesh's facing, so the arrow can be placed without a Move
		/// call.
		/// </summary>
		public void ForceUpdateArrowDirection()
		{
			currentDir = meshInstance.transform.forward.normalized;
			UpdateArrow();
		}
		private void UpdateArrow()
		{
			if (isBot)
				return;

			if (currentDir == Vector3.zero)
				return;

			Vector3 dir = currentDir.normalized;
			Quaternion rot = Quaternion.LookRotation(dir, Vector3.up);
			// Lays the arrow flat, with X at 90, and turns it to the direction's yaw.
			arrowSpriteRenderer.transform.rotation = Quaternion.Euler(90f, rot.eulerAngles.y, 0f);
			// Places the arrow 1.3 times the radius out along the direction and 0.1 above; a
			// radius of 2 puts it 2.6 units from the center.
			arrowSpriteRenderer.transform.position = transform.position + (dir * (levelUpData[currentLevelUpDataIndex].radiusPerLevel) + dir * (levelUpData[currentLevelUpDataIndex].radiusPerLevel * 0.3f)) + Vector3.up * 0.1f;
		}
		private void UpdateSpriteRadiusScale()
		{
			// Scales the sprite to 1.6 times the radius, so a radius of 3 gives a scale of 4.8.
			radiusSpriteRenderer.transform.localScale = Vector3.one * levelUpData[currentLevelUpDataIndex].radiusPerLevel * 1.6f;
		}
		private void UpdateSpriteRadiusPosition()
		{
			// Follows the player 0.1 above its position, slightly above the drawn circle at 0.09.
			radiusSpriteRenderer.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 0.1f, this.transform.position.z);
		}
		/// <summary>
		/// Sets the level to the last entry whose followersCount is at most the current count; with
		/// thresholds 0, 10 and 25, twelve followers give index 1. If no entry qualifies, the index
		/// keeps its old value. Nothing else changes unless the index moved.
		/// </summary>
		private void UpdateRadius()
		{
			var previousIndex = currentLevelUpDataIndex;

			for (int i = 0; i < levelUpData.Length; i++)
			{
				var d = levelUpData[i];

				if (FollowersCount >= d.followersCount)
					currentLevelUpDataIndex = i;
			}

			if (previousIndex != currentLevelUpDataIndex)
			{
				//pindah level

				UpdateDetectionRadius();
				rb.mass = levelUpData[currentLevelUpDataIndex].mass;

				// Completing the running sequence first jumps it to its end and runs its reset
				// callback, so tweens do not stack on the mesh container.
				if (sequenceOnLevelChanged != null)
					sequenceOnLevelChanged.Complete();

				sequenceOnLevelChanged = DOTween.Sequence();
				// Scale tweens to the new level's scale over one second after a 0.15 second delay,
				// on both rises and drops.
				sequenceOnLevelChanged.Insert(0.15f, transform.DOScale(levelUpData[currentLevelUpDataIndex].scale, 1f));

				if (previousIndex < currentLevelUpDataIndex)
				{
					if (!isBot)
					{
						GameObject particle = Spawner.Instance.Spawn("levelup");
						particle.transform.SetParent(this.transform);
						particle.transform.position = this.transform.position;
						// The particle scales relative to level 0, so level scales of 1 and 1.5
						// give 1.5.
						particle.transform.localScale = Vector3.one * (levelUpData[currentLevelUpDataIndex].scale / levelUpData[0].scale);
					}
					// A level rise adds a vertical punch and a full turn of the mesh container; a
					// drop gets only the scale tween and OnLevelDown.
					sequenceOnLevelChanged.Insert(0.15f, meshContainer.DOPunchPosition(Vector3.up * 1.5f, 0.75f, 1, 1f, false));
					sequenceOnLevelChanged.Insert(0.25f, meshContainer.DOLocalRotate(Vector3.up * 360, 0.5f, RotateMode.FastBeyond360));

					OnLevelUp?.Invoke();
				}
				else
				{
					OnLevelDown?.Invoke();
				}
				// Returns the mesh container to its origin and identity rotation when the sequence
				// ends or is completed early.
				sequenceOnLevelChanged.OnComplete(() => {
					meshContainer.transform.localPosition = Vector3.zero;
					meshContainer.transform.rotation = Quaternion.identity;
				});
			}
		}
		private void UpdateDetectionRadius()
		{
			detectionData.detectionRadius = levelUpData[currentLevelUpDataIndex].radiusPerLevel;
		}
		/// <summary>
		/// Draws the circle outline on the LineRenderer at height 0.09 using 63 points. Steps of
		/// 0.1 radians from 0.1 to just under 2π give 62 passes, and each pass writes the previous
		/// point. Index 0 is therefore the angle-zero point, indices up to 61 reach 6.1 radians,
		/// and index 62 repeats the first point to close the loop.
		/// </summary>
		private void DrawRadius()
		{
			// Guards against an index past the end of levelUpData.
			if (currentLevelUpDataIndex >= levelUpData.Length)
				return;

			float theta = 0f;
			float x = levelUpData[currentLevelUpDataIndex].radiusPerLevel * Mathf.Cos(theta);
			float y = levelUpData[currentLevelUpDataIndex].radiusPerLevel * Mathf.Sin(theta);
			Vector3 pos = transform.position + new Vector3(x, 0.09f, y);

			Vector3 newPos = pos;
			Vector3 lastPos = pos;
			lineRenderer.positionCount = 63;

			int counter = 0;
			for (theta = 0.1f; theta < Mathf.PI * 2; theta += 0.1f)
			{
				x = levelUpData[currentLevelUpDataIndex].radiusPerLevel * Mathf.Cos(theta);
				y = levelUpData[currentLevelUpDataIndex].radiusPerLevel * Mathf.Sin(theta);

				newPos = transform.position + new Vector3(x, 0.09f, y);
				lineRenderer.SetPosition(counter, lastPos);
				lastPos = newPos;
				counter += 1;
			}
			lineRenderer.SetPosition(counter, pos);
		}
	}
}
