/*
 * Awake does its set-up only on the instance that Instance refers to; other copies return straight
 * after base.Awake. Store product ids are built by IapId from the shop ids, and IAPManager calls
 * back into UnlockItem and UserOwnedBundle when it grants a purchase. Custom popups go through an
 * ActionQueue that Update drives every frame. Cloud saving writes the keys listed by ProgressKeys
 * as tab-separated lines under one CloudPrefs entry, and LoadFromCloud writes them back into
 * PlayerPrefs, then reloads the missions and the menu.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Albeza;
using Five;
using Five.Module;
using Five.Module.Launcher;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Follower
{
    // The game's app services, alive for the whole session: at start it builds the catalogs, counts the session,
    // gives a new player the free items and launches the SDKs; then it opens the shop and the GDPR screen, shows the
    // queued custom popups and the rate-us popup, and keeps the progress in the cloud.
    public class AppController : Singleton<AppController>
    {
        // The SecurePrefs flag a bought bundle sets.
        internal const string UserOwnedBundle = "user_bundle_";

        /// <summary>
        /// The items a new player wears, set by InitializeNewPlayer.
        /// </summary>
        private const string DefaultCosmetic = "cosmetic_1";
        private const string DefaultFace = "face_1";
        private const string DefaultCircle = "circle_1";
        private const string DefaultMap = "map_1";

        private const string SceneGDPR = "GDPR";
        /// <summary>
        /// The single CloudPrefs entry that holds the whole progress text.
        /// </summary>
        private const string CloudSaveKey = "progress";
        /// <summary>
        /// Seconds each custom popup stays up, measured in unscaled time so a changed timeScale
        /// does not stretch it.
        /// </summary>
        private const float CustomPopupDuration = 1.5f;

        private const string AppsFlyerDevKey = "follower-appsflyer-dev-key";
        private const string MaxSdkKey = "follower-max-sdk-key";
        private const int SwrveAppId = 0;
        private const string SwrveApiKey = "follower-swrve-api-key";

        // The store's products (shop ids, see IapId): the coin packs are used up, the rest is bought once.
        private static readonly string[] ConsumableProducts = { "coin.small", "coin.medium", "coin.large", "coin.huge" };
        /// <summary>
        /// Besides bundles, this list holds the remove-ads product. ProgressKeys keeps only the
        /// entries Shop knows as bundles.
        /// </summary>
        private static readonly string[] NonConsumableProducts =
        {
            "bundle.starter", "bundle.star", "bundle.legend", "bundle.winter2018", AlbezaController.RemoveAdsProductId, "test"
        };

        /// <summary>
        /// Seven ranks. GetRankName clamps, so level 6 and above all read Legend.
        /// </summary>
        private static readonly string[] RankNames = { "Rookie", "Hotshot", "VIP", "Superstar", "Worldstar", "Icon", "Legend" };

        /// <summary>
        /// Each ad watched counts toward all six objectives at once.
        /// </summary>
        private static readonly Mission.Objective[] WatchAdsObjectives =
        {
            Mission.Objective.WatchAds5, Mission.Objective.WatchAds15, Mission.Objective.WatchAds25,
            Mission.Objective.WatchAds50, Mission.Objective.WatchAds100, Mission.Objective.WatchAds150,
        };

        /// <summary>
        /// Static, so EventController.Init runs once per process even if another AppController
        /// wakes later.
        /// </summary>
        private static bool isEventsInitialized;

        // Polled by the menu: the GDPR screen is due (set at start while the consent is not given yet).
        public bool shouldShowGDPR;

        [Header("CUSTOM POPUP")]
        [SerializeField] private RectTransform customPopup;
        [SerializeField] private Image customPopupIcon;
        [SerializeField] private TextMeshProUGUI customPopupText;

        [Header("FREE SKIN")]
        [SerializeField] private PlayerMeshUpdater freeSkinMesh;

        private ActionQueue customPopups;
        private bool isLaunchCompleted;

        protected override void Awake()
        {
            base.Awake();

            // A duplicate stops here, which keeps the session counter, the new-player set-up and
            // the SDK launch to one run.
            if (Instance != this)
                return;

            customPopups = new ActionQueue();
            SetCustomPopupActive(false);

            InitializeCatalogs();

            // Adds one for every launch that reaches this line.
            SecurePrefs.AddInt(Global.UserSessionID, 1);

            // An empty equipped cosmetic marks a new player. InitializeNewPlayer sets that value,
            // so it runs only once per saved profile.
            if (string.IsNullOrEmpty(SecurePrefs.GetString(Global.UserEquippedCosmetic)))
            {
                InitializeNewPlayer();
            }

            LaunchSDKs();
        }

        private void Start()
        {
            AlbezaController albeza = Singleton<AlbezaController>.Instance;
            // False when no AlbezaController exists, or when GDPR does not apply, or when consent
            // is already confirmed.
            shouldShowGDPR = albeza != null && albeza.IsGDPRApplicable && !albeza.IsGDPRConsentConfirmed;
        }

        private void Update()
        {
            // Null only on a duplicate that returned early in Awake.
            if (customPopups != null)
                customPopups.Update();
        }

        private void OnDestroy()
        {
            // Removing a handler that is not subscribed does nothing, so this is harmless after
            // OnLaunchProgress has already unsubscribed.
            EzLauncher.onProgress -= OnLaunchProgress;
        }

        #region Start-up

        private static void InitializeCatalogs()
        {
            // Each catalog is built only if it is not built yet, so calling this again changes
            // nothing.
            if (Cosmetics.allCosmetics == null)
                Cosmetics.Init();

            if (Map.allMaps == null)
                Map.Init();

            if (!isEventsInitialized)
            {
                EventController.Init();
                isEventsInitialized = true;

                // the winter event runs while the holiday switch is on
                EventController.GetAllEvents()[0].progress = RemoteVars.Get<int>("holiday2018", "is_active") == 1
                    ? EventController.Progress.InProgress : EventController.Progress.NotStarted;
            }
        }

        // A new player owns the free cosmetics, faces and circles, owns the first map, and wears the defaults.
        private static void InitializeNewPlayer()
        {
            List<CosmeticsItem> cosmetics = Cosmetics.GetAllCosmetics();
            for (int i = 0; i < cosmetics.Count; i++)
            {
                // Ownership flags are written only for free items; all other items stay unowned.
                if (IsFree(cosmetics[i]))
                    SecurePrefs.SetBool(Global.UserOwnedCosmetic + cosmetics[i].id, true);
            }

            List<FaceItems> faces = Cosmetics.GetAllFaces();
            for (int i = 0; i < faces.Count; i++)
            {
                if (IsFree(faces[i]))
                    SecurePrefs.SetBool(Global.UserOwnedFace + faces[i].id, true);
            }

            List<CircleItems> circles = Cosmetics.GetAllCircles();
            for (int i = 0; i < circles.Count; i++)
            {
                if (IsFree(circles[i]))
                    SecurePrefs.SetBool(Global.UserOwnedCircle + circles[i].id, true);
            }

            SecurePrefs.SetString(Global.UserEquippedCosmetic, DefaultCosmetic);
            SecurePrefs.SetString(Global.UserEquippedFace, DefaultFace);
            SecurePrefs.SetString(Global.UserEquippedCircle, DefaultCircle);

            SecurePrefs.SetBool(Global.UserOwnedMap + DefaultMap, true);
            // The map is marked as owned before it is equipped.
            Map.EquipMap(DefaultMap);

            // The first result screen shows the free-spin tutorial.
            SecurePrefs.SetBool(Global.UserFirstGacha, true);

            // Saved at once, so the new-player state survives even if the session ends early.
            PlayerPrefs.Save();

            Debug.Log("AppController: new player");
        }

        // Free: no price and bought with coins (the Ad, IAP and Mission items are earned otherwise).
        private static bool IsFree(CosmeticsBase item)
        {
            // Example: price 0 with the Coin unlock type is free, but price 0 with an Ad unlock
            // type is not.
            return item.price == 0 && item.unlockType == CosmeticsBase.UnlockedType.Coin;
        }

        private void LaunchSDKs()
        {
            // Every product is registered under its full store id from IapId before the launch.
            // The coin packs are consumable, so they can be bought again and again.
            IAPLauncher iap = new IAPLauncher().SetListener(IAPManager.Instance);
            for (int i = 0; i < ConsumableProducts.Length; i++)
            {
                iap.AddProduct(IapId(ConsumableProducts[i]), ProductType.Consumable);
            }
            for (int i = 0; i < NonConsumableProducts.Length; i++)
            {
                iap.AddProduct(IapId(NonConsumableProducts[i]), ProductType.NonConsumable);
            }

            // Subscribed before Launch, so no progress report is missed.
            EzLauncher.onProgress += OnLaunchProgress;

            EzLauncher.Launch(
                new FirebaseLauncher(),
                new FacebookLauncher(),
                new AppsFlyerLauncher(Application.identifier, AppsFlyerDevKey).SetIsDebug(false).SetIsSandbox(false),
                iap,
                new MaxLauncher(MaxSdkKey),
                new SwrveLauncher(SwrveAppId, SwrveApiKey, null, null, OnRemoteVarsUpdated));
        }

        // Swrve's resources arrived: the settings read from RemoteVars are read again.
        private void OnRemoteVarsUpdated()
        {
            if (Singleton<HolidayEventController>.Instance != null)
                Singleton<HolidayEventController>.Instance.OnRemoteVarsUpdated();
        }

        private void OnLaunchProgress(float progress)
        {
            // Only the first report that reaches 1 is handled; later reports, and any below 1, are
            // ignored.
            if (isLaunchCompleted || progress < 1f)
                return;

            isLaunchCompleted = true;
            EzLauncher.onProgress -= OnLaunchProgress;

            Debug.Log("AppController: SDKs launched");
        }

        #endregion

        #region Store

        // The store product id of a shop id.
        public static string IapId(string shortId)
        {
            // With an app identifier of a.b, IapId("coin.small") gives "a.b.coin.small".
            // IAPManager's ShortId strips that prefix again.
            return Application.identifier + "." + shortId;
        }

        public bool IsBundleBought(string bundleId)
        {
            // The flag that IAPManager.Grant sets when the bundle is paid for.
            return SecurePrefs.GetBool(UserOwnedBundle + bundleId);
        }

        public void OpenShop()
        {
            AdditiveSceneManager scenes = Singleton<AdditiveSceneManager>.Instance;
            // A shop that is already open is not loaded a second time.
            if (scenes.IsSceneLoaded(Global.SceneShop))
                return;

            scenes.ShowScene(Global.SceneShop);
        }

        // Gives the player a cosmetic, face or circle (marked new until it is worn).
        internal static void UnlockItem(string id)
        {
            switch (Cosmetics.GetType(id))
            {
                case Cosmetics.CosmeticType.Cosmetics:
                    SecurePrefs.SetBool(Global.UserOwnedCosmetic + id, true);
                    break;

                case Cosmetics.CosmeticType.Faces:
                    SecurePrefs.SetBool(Global.UserOwnedFace + id, true);
                    break;

                case Cosmetics.CosmeticType.Circle:
                    SecurePrefs.SetBool(Global.UserOwnedCircle + id, true);
                    break;

                default:
                    // An id of no known type returns here, so it gets neither ownership nor the
                    // new flag.
                    return;
            }

            SecurePrefs.SetBool(Global.UserOwnedNewAndNotEquipped + id, true);
        }

        #endregion

        #region Ads and missions

        // The rewarded ad's callers lock the input for the ad; the ad's end unlocks it.
        public void DisableInputIfRewardedAvailable()
        {
            AlbezaController albeza = Singleton<AlbezaController>.Instance;
            // Input is locked only when an ad can actually be shown, so with no ad available the
            // input stays usable.
            if (albeza != null && albeza.IsRewardedAdAvailable)
                albeza.DisableInput();
        }

        public void IncrementWatchAdsMission()
        {
            for (int i = 0; i < WatchAdsObjectives.Length; i++)
            {
                MissionSet.Current.Increment(WatchAdsObjectives[i], 1);
            }

            // Every objective is incremented first, and the missions are saved once at the end.
            MissionSet.Save();
        }

        #endregion

        #region Player

        public void OnLevelUp(int level)
        {
            // The level is zero-based: level 0 is logged as "level 1, rank Rookie".
            Debug.Log("AppController: level " + (level + 1) + ", rank " + GetRankName(level));

            Tracker tracker = Singleton<Tracker>.Instance;
            if (tracker != null)
            {
                // The basic payload is merged with the rank, so this event also carries the
                // session, level, coins and mode.
                tracker.Log("player.levelUp", Tracker.PayloadBasic(), new Tracker.Payload { { "rank", GetRankName(level) } });
            }

            AlbezaController albeza = Singleton<AlbezaController>.Instance;
            if (albeza != null)
                albeza.SaveProgress();
        }

        // The rank of a level: level 0 is the starting rank, then one rank a level up to Legend.
        public string GetRankName(int level)
        {
            // Out-of-range levels clamp: -1 gives Rookie, and 10 gives Legend.
            return RankNames[Mathf.Clamp(level, 0, RankNames.Length - 1)];
        }

        // Dresses the free-skin preview in the cosmetic the result screen offers.
        public void UpdateFreeSkinMesh(string cosmeticId)
        {
            // Skipped when no preview mesh is assigned or the id is not a known cosmetic.
            if (freeSkinMesh == null || !Cosmetics.IsCosmeticExist(cosmeticId))
                return;

            freeSkinMesh.UpdateMesh(cosmeticId);
        }

        #endregion

        #region Popups

        // Queues a short popup (icon and rich text); they are shown one after the other.
        public void QueueCustomPopup(Sprite icon, string text)
        {
            // Shared by both closures: start sets it when this popup is shown, and completed
            // reports true only after CustomPopupDuration of unscaled time has passed since then.
            float hideTime = 0f;

            customPopups.Enqueue(new ActionQueue.Action()
            {
                start = () =>
                {
                    Debug.Log("AppController: popup \"" + text + "\"");

                    if (customPopupIcon != null)
                        customPopupIcon.sprite = icon;

                    if (customPopupText != null)
                        customPopupText.text = text;

                    SetCustomPopupActive(true);
                    hideTime = Time.unscaledTime + CustomPopupDuration;
                },
                completed = () =>
                {
                    if (Time.unscaledTime < hideTime)
                        return false;

                    SetCustomPopupActive(false);
                    return true;
                }
            });
        }

        /// <summary>
        /// Each part is switched on its own, and unassigned references are skipped.
        /// </summary>
        private void SetCustomPopupActive(bool active)
        {
            if (customPopup != null)
                customPopup.gameObject.SetActive(active);

            if (customPopupIcon != null)
                customPopupIcon.gameObject.SetActive(active);

            if (customPopupText != null)
                customPopupText.gameObject.SetActive(active);
        }

        // Asks the player to rate the game (once rated, never again); onDone runs when the popup is answered.
        public void ShowRateUs(Action onDone)
        {
            // A player who already rated gets onDone at once and no popup.
            if (SecurePrefs.GetBool(Global.RatePrefsKey))
            {
                if (onDone != null)
                    onDone();
                return;
            }

            MNPopup popup = new MNPopup("Rate Follower", "Enjoying Follower? Please take a moment to rate it.");
            popup.AddAction("Rate", () =>
            {
                // Only Rate sets the flag. Later leaves it unset, so the popup can be shown again
                // next time.
                SecurePrefs.SetBool(Global.RatePrefsKey, true);
                Application.OpenURL("market://details?id=" + Application.identifier);

                if (onDone != null)
                    onDone();
            });
            popup.AddAction("Later", () =>
            {
                if (onDone != null)
                    onDone();
            });
            popup.Show();
        }

        public void ShowGDPR()
        {
            // Cleared even when the scene is already up, so the menu stops asking for it.
            shouldShowGDPR = false;

            // Prevents loading the GDPR scene twice.
            if (GDPRController.Instance != null || SceneManager.GetSceneByName(SceneGDPR).isLoaded)
                return;

            SceneManager.LoadScene(SceneGDPR, LoadSceneMode.Additive);
        }

        #endregion

        #region Cloud

        // Keeps the player's progress (the saved prefs of ProgressKeys) in the cloud.
        public void SaveToCloud()
        {
            StringBuilder builder = new StringBuilder();
            // The format is one "key, tab, value, newline" line per key that exists, with values
            // read as strings. Keys that are absent are left out, so LoadFromCloud does not
            // overwrite them.
            foreach (string key in ProgressKeys())
            {
                if (!PlayerPrefs.HasKey(key))
                    continue;

                builder.Append(key).Append('\t').Append(PlayerPrefs.GetString(key)).Append('\n');
            }

            CloudPrefs.SetBytes(CloudSaveKey, Encoding.UTF8.GetBytes(builder.ToString()));
            // The sync result only changes the log text. The data is already stored in CloudPrefs
            // either way.
            bool synchronized = CloudPrefs.Synchronize();

            Debug.Log("AppController: progress saved to the cloud" + (synchronized ? "" : " (not synchronized yet)"));
        }

        // Replaces the player's progress with the one kept in the cloud, if any.
        public void LoadFromCloud()
        {
            // Synchronized first, so the read below gets the latest cloud copy.
            CloudPrefs.Synchronize();

            byte[] data = CloudPrefs.GetBytes(CloudSaveKey);
            if (data == null || data.Length == 0)
            {
                Debug.Log("AppController: no progress saved in the cloud");
                return;
            }

            string[] lines = Encoding.UTF8.GetString(data).Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                int tab = lines[i].IndexOf('\t');
                // Skips lines with no tab or an empty key, including the empty piece after the
                // last newline. Only the first tab splits a line, so "k\tv\tw" gives the key k and
                // the value "v\tw".
                if (tab <= 0)
                    continue;

                // Every value is restored as a string.
                PlayerPrefs.SetString(lines[i].Substring(0, tab), lines[i].Substring(tab + 1));
            }
            PlayerPrefs.Save();

            // The missions are reloaded because "mission_data" may just have been replaced, and
            // the menu is rebuilt to show the new values.
            MissionSet.Load();

            if (MenuController.Instance != null)
                MenuController.Instance.InitializeUserInterface();

            Debug.Log("AppController: progress loaded from the cloud");
        }

        /// <summary>
        /// Built lazily as it is enumerated, so the catalogs are read at save time. Remove-ads is
        /// yielded on its own at the end because it is not a Shop bundle.
        /// </summary>
        private static IEnumerable<string> ProgressKeys()
        {
            yield return Global.UserCoins;
            yield return Global.UserCurrentExp;
            yield return Global.UserLevel;
            yield return Global.IsUsingNewLevelUpData;
            yield return Global.PlayerName;
            yield return Global.UserEquippedCosmetic;
            yield return Global.UserEquippedFace;
            yield return Global.UserEquippedCircle;
            yield return Global.UserMapSceneName;
            yield return Global.UserGameMode;
            yield return "mission_data";

            foreach (CosmeticsItem item in Cosmetics.GetAllCosmetics())
                yield return Global.UserOwnedCosmetic + item.id;

            foreach (FaceItems item in Cosmetics.GetAllFaces())
                yield return Global.UserOwnedFace + item.id;

            foreach (CircleItems item in Cosmetics.GetAllCircles())
                yield return Global.UserOwnedCircle + item.id;

            foreach (MapItem item in Map.GetAllMaps())
                yield return Global.UserOwnedMap + item.id;

            for (int i = 0; i < NonConsumableProducts.Length; i++)
            {
                if (Shop.GetBundle(NonConsumableProducts[i]) != null)
                    yield return UserOwnedBundle + NonConsumableProducts[i];
            }

            yield return AlbezaController.KeyRemoveAds;
        }

        #endregion

        #region Analytics payloads

        /// <summary>
        /// Extra payloads for Tracker.Log. Passed alongside others, their keys are merged and a
        /// later payload wins on a clash.
        /// </summary>
        public static Tracker.Payload PayloadEndGame(int coins, int rank, int kills)
        {
            return new Tracker.Payload
            {
                { "coins_gain", coins },
                { "rank", rank },
                { "kills", kills },
            };
        }

        public static Tracker.Payload PayloadBattle(bool isWin)
        {
            return new Tracker.Payload
            {
                { "is_win", isWin },
            };
        }

        public static Tracker.Payload PayloadPlaytimeGame(int seconds)
        {
            return new Tracker.Payload
            {
                { "playtime", seconds },
            };
        }

        #endregion
    }
}
