/*
 * Holds the game's shared constants: storage keys, resource paths, object, layer and scene names,
 * and tuning values. Other code reads them by name. For example, Map builds SecurePrefs keys from
 * UserOwnedMap plus a map id, and Chair passes the mask names to LayerMask.NameToLayer. Because
 * they are const, their values are compiled into each place that uses them, so changing one means
 * rebuilding that code.
 */
using UnityEngine;

namespace Follower
{
	/// <summary>
	/// Every member is const, so it is reached through the type name rather than an instance.
	/// </summary>
	public class Global
	{
        #region Preferences Key

        #region User

        /// <summary>
        /// Keys for per-user values. Renaming one leaves anything already saved under the old
        /// string unreachable.
        /// </summary>
        public const string UserSessionID = "session_id";
        public const string UserGameID = "game_id"; // per game id
        public const string UserTotalClassicPlay = "classic_play";
        public const string UserTotalSoloPlay = "solo_play";
        public const string UserAccumulativeClassic = "acc_classic";
        public const string UserAccumulativeSolo = "acc_solo";
        public const string UserWinRateClassic = "wr_classic_play";
        public const string UserWinRateSolo = "wr_solo_play";
        public const string UserFirstGacha = "user_first_gacha";
        public const string UserFirstGiftbox = "user_first_giftbox";
        public const string UserLastRewardType = "user_last_reward_type";
        #endregion

        #endregion

        #region Resources Key

        #region Game Mode Path

        /// <summary>
        /// The region names these as Resources keys. Resources.Load paths are relative to a
        /// Resources folder and carry no file extension.
        /// </summary>
        public const string PathGameModeClassic = "GameModes/classic";
        public const string PathGameModeSolo = "GameModes/solo";
        public const string PathGameModeStay = "GameModes/stay";

        #endregion

        #region Player & Follower Path

        public const string PathPlayer = "Players/player";
        public const string PathPlayerMesh = "PlayersMesh/player_"; // need to add number in the end
        public const string PathFollower = "Followers/follower";
        public const string PathFollowerMesh = "FollowersMesh/follower_"; // need to add number in the end
        /// <summary>
        /// These two end in a slash, so callers append a full asset name rather than a number.
        /// </summary>
        public const string PathHairPlayerMesh = "Hairs/Player/";
        public const string PathClothePlayerMesh = "Clothes/Player/";
        public const string PathHairFollowerMesh = "Hairs/Follower/hair_"; // path for enemies
        public const string PathClotheFollowerMesh = "Clothes/Follower/clothes_"; // path for enemies
        /// <summary>
        /// Unlike its neighbours, this names one asset, not a folder or a prefix.
        /// </summary>
        public const string PathClotheCount = "Clothes/Player/count";
        public const string PathHeadSprite = "Skins/Hairs/hair_"; // path for head icon for skin
        public const string PathBodySprite = "Skins/Clothes/clothes_"; // path for body icon for skin
        public const string PathFaceSprite = "Faces/";
        public const string PathCirclePalette = "Palettes/palletes_1";
        #endregion

        #endregion

        #region Seqment
        #region Cosmetic
        /// <summary>
        /// These are prefixes. Callers append an id, as Map does with UserOwnedMap, so each item
        /// gets its own key.
        /// </summary>
        public const string UserSkinHeadPrefix = "user_head_";
        public const string UserSkinBodyPrefix = "user_body_";
        public const string UserOwnedCosmetic = "user_cosmetic_"; // if user own the skin then they can see it
        public const string UserOwnedFace = "user_face_";
        public const string UserOwnedCircle = "user_circle_";
        /// <summary>
        /// Also a prefix, though it has no trailing underscore. Map appends the map id directly, so
        /// "user_new_equipped" plus "map_2" gives the key user_new_equippedmap_2.
        /// </summary>
        public const string UserOwnedNewAndNotEquipped = "user_new_equipped";
        /// <summary>
        /// Map.UnlockMap stores true under this prefix plus the id, for example user_map_map_3, and
        /// MapItem.isUnlocked reads it back.
        /// </summary>
        public const string UserOwnedMap = "user_map_";
        public const string UserEquippedCosmetic = "user_equipped_cosmetic"; // if user choose to use owned skin
        public const string UserEquippedFace = "user_equipped_face";
        public const string UserEquippedCircle = "user_equipped_circle";
        public const string UserEquippedHead = "user_equipped_head";
        public const string UserEquippedBody = "user_equipped_body";
        public const string UserBestSoloScoreFollower = "user_best_solo_score_follower";
        public const string userBestClassicScore = "user_best_classic_score";

        /// <summary>
        /// A single fixed key with nothing appended, unlike the prefixes above.
        /// </summary>
        public const string UserCoins = "coins";
        public const string UserLastValidDate = "user_last_valid_date";
        public const string UserTotalLoginInTicks = "user_total_login_in_ticks";
        public const string UserLastLogin = "user_last_login";


        #endregion

        // shop 
        public const string PrefixCosmetic = "cosmetic";
        /// <summary>
        /// Short type words, not full keys. They share the words hair and clothes with the resource
        /// paths above.
        /// </summary>
        public const string PrefixHead = "hair";
        public const string PrefixBody = "clothes";
        public const string PrefixLimitedCosmeticDuration = "limited_duration_cosmetic";
        public const string IsOldUser = "is_old_user";
        public const string PlayerName = "player_name";
        public const string WinStreak = "win_streak";
        public const string LoseStreak = "lose_streak";
        public const string TotalHardBot = "hard_bot_count";

        public const string UserGameMode = "user_game_mode";
        public const string UserGameMap = "user_game_map";
        /// <summary>
        /// Map.EquipMap writes the chosen map's scene name here, and Map.GetMapId can turn that
        /// name back into a map id.
        /// </summary>
        public const string UserMapSceneName = "user_map_scene_name"; // what scene game is using

        public const string UserLevel = "user_level";
        public const string UserCurrentExp = "user_exp";
        public const string IsUsingNewLevelUpData = "is_using_new_level_up_data";
        public const string UserBuffStart = "user_buff_start";

        // Feedback
        public const string RatePrefsKey = "rate_key";
        /// <summary>
        /// The stored strings here do not all start with rate_. The constant name and the stored
        /// key differ, which matters when matching values already saved.
        /// </summary>
        public const string RateTotalWin = "rate_total_win";
        public const string RateTotalWinClassic = "user_total_win";
        public const string RateTotalPlay = "user_total_play";
        public const string RateNotFirstTime = "rate_first_time";


        #endregion

        #region GameObject name
        public const string BodyGameObjectName = "skin_1"; // layer hero. should be child of person parent gameobject
        public const string ClotheGameObjectName = "clothe"; // body
        public const string HairGameObjectName = "hair"; // head
        #endregion
        #region Mask names
        /// <summary>
        /// These must match layer names defined in the project's tag and layer settings.
        /// LayerMask.NameToLayer returns -1 for an unknown name.
        /// </summary>
        public const string MaskDefault = "Default";
        public const string MaskMovable = "Movable";
        public const string MaskOutsideScreen = "OutsideScreen";
        /// <summary>
        /// Chair moves objects to this layer when they go off screen, and back to MaskDefault when
        /// they become visible.
        /// </summary>
        public const string MaskOutsideScreenEnvironment = "OutsideScreenEnvironment";
        public const string MaskPlayer = "Player";
        /// <summary>
        /// Spelled with a space, matching Unity's built-in layer of that name.
        /// </summary>
        public const string MaskIgnoreRaycast = "Ignore Raycast";
        public const string MaskIgnorePlayerCollision = "IgnorePlayerCollision";
        /// <summary>
        /// The constant name differs from the layer name it holds, Border. The layer name is what
        /// NameToLayer needs.
        /// </summary>
        public const string MaskBoundary = "Border";
        public const string MaskCameraBlocker = "CameraBlocker";
        #endregion
        #region Scenes name
        /// <summary>
        /// Strings naming scenes. Per-map scene names such as Level2 are kept in MapItem by Map,
        /// not here.
        /// </summary>
        public const string SceneLevel = "Level";
        public const string SceneResultClassic = "ResultClassic";
        public const string SceneResultSolo = "ResultSolo";
        public const string SceneMain = "Main";
        public const string SceneShop = "Shop";
        public const string SceneMenu = "Menu";
        public const string SceneLoading = "Loading";
        public const string SceneGame = "Game";
        public const string SceneSettings = "Settings";
        public const string SceneGameModeSelector = "GameModeSelector";
        public const string SceneMapSelector = "MapSelector";
        public const string SceneSkins = "Skins";
        public const string SceneCosmetics = "Cosmetics";
        public const string SceneGacha = "Gacha";
        public const string SceneBuff = "Buff";
        public const string SceneEventReward = "EventReward";
        public const string SceneDailyChallenge = "DailyChallenge";
        public const string SceneNewCosmeticPopup = "NewCosmeticPopup";
        #endregion

        #region Holiday Event
        public const string HolidayEventDayCount = "holiday_event_day_count";
        public const string HolidayEventNextReset = "holiday_event_next_reset";
        public const string HolidayEventMissionStatus = "holiday_event_mission_status";

        public const string HolidayEventMissionPlayDifferentSkin = "holiday_event_mission_play_different_skin"; // used by same day mission, only need today data
        public const string HolidayEventMissionWinDifferentMap = "holiday_event_mission_win_different_map";
        public const string HolidayEventMissionPlayDifferentCircle = "holiday_event_mission_play_different_circle";
        #endregion

        /// <summary>
        /// Named as a percentage, so this is 70 on a 0 to 100 scale rather than 0.7.
        /// </summary>
        public const float meshRenderOpacityPercentage = 70f;
        #region Game Countable Item
        public const int TotalBasicHairColor = 5;
        public const int TotalHairType = 16;
        public const int MinHardBot = 0;
        public const int MaxHardBot = 4;
        public const int ExpRequirement = 200;
        public const int DetectionStep = 125;
        public const int MaximumTeammateHit = 25;
        #endregion
        #region Game header value
        public const float DisableDetectionTimerInMiddle = 1.5f;
        public const float DisableDetectionTimerWithoutLeader = 0.1f;
        public const float DisableDetectionTimerWithLeader = 0.25f;
        public const float MaxDistanceBetweenPlayerAndFollower = 3f;
        public const float FollowerMagnetSpeed = 1f;
        public const float MaxWeight = 500f;
        public const float MinWeightMultiplier = 0.75f;
        public const float TextureOffset = 0.125f;
        /// <summary>
        /// These two are ints, unlike the float tuning values around them, so they can serve as
        /// counts or array sizes.
        /// </summary>
        public const int PaletteMaxCount = 8;
        public const int PlayerHairColorCount = 9;
        public const float ArrowOffsetRatio = .3f;
        public const float RadiusToSpriteRatio = 1.6f;
        public const float CircleYOffset = 0.1f;

        public const int UpdateDifficultyWinStreak = 2;
        public const int UpdateDifficultyLoseStreak = 2;
        #endregion
    }

	
}
