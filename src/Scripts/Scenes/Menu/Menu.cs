/*
 * Runs the main menu scene. MenuController is a scene singleton that owns a serialized
 * UserInterface. The interface records each widget's resting position, scale and rotation once,
 * collapses them, and then animates them in with a DOTween sequence or out again when another
 * screen opens. On Start the controller reads remote values for the extra-follower offer and sets
 * up the interface while the fade still covers the screen. Once the fade hides, it queues popups
 * (new cosmetics, buff, gacha, promo) on an ActionQueue that Update advances every frame. Menu
 * buttons hide the interface, wait animationDuration, re-enable input and then open an additive
 * scene.
 */
using DG.Tweening;
using Five;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Follower
{
    /// <summary>
    /// Menu scene controller; actions stays null until the FadeController.Hide callback in Start
    /// creates it, so the queueing methods need that callback to have run first.
    /// </summary>
    public class MenuController : Five.SceneSingleton<MenuController>
    {
        /// <summary>
        /// Static, so it keeps its value across menu scene reloads and the gameplay-ready log is
        /// sent only once per app run.
        /// </summary>
        private static bool isFirstLaunch = true;

        /// <summary>
        /// Holds the Inspector-assigned menu widgets plus the resting values that Show and Hide
        /// tween between.
        /// </summary>
        [System.Serializable]
        public class UserInterface : BaseUserInterface
        {
            [System.Serializable]
            public class TopBar
            {
                public RectTransform itself;
                public RectTransform settingButton;
                public PanelExperience playerExperience;
                public RectTransform playerCoin;
            }

            [System.Serializable]
            public class PlayerTag
            {
                public RectTransform itself;
                public TMP_InputField tagValue;

                /// <summary>
                /// Fills the field with the stored name and saves the text each time editing ends.
                /// </summary>
                public void Initialize(string tag)
                {
                    tagValue.text = tag;
                    tagValue.onEndEdit.AddListener(UpdatePlayerName);
                }

                public string TagValueText()
                {
                    return tagValue.text;
                }

                /// <summary>
                /// Empty edits are not saved, so the stored name is never blanked from here.
                /// </summary>
                private void UpdatePlayerName(string text)
                {
                    if (!string.IsNullOrEmpty(text))
                        Five.SecurePrefs.SetString("player_name", text);
                }
            }

            [System.Serializable]
            public class PlayButton
            {
                public RectTransform itself;
                public TextMeshProUGUI highScoreValue;

                /// <summary>
                /// Picks the label from the stored game mode; for example mode 1 shows "SOLO MODE -
                /// BEST : " followed by the formatted int score. For any mode other than 0, 1 or 2
                /// the text keeps whatever it already had.
                /// </summary>
                public void Initialize()
                {
                    int mode = Five.SecurePrefs.GetInt("user_game_mode");

                    if (mode == 0)
                        highScoreValue.text = "CLASSIC MODE - BEST : " + Five.SecurePrefs.GetLong("user_best_classic_score").Format();
                    else if (mode == 1)
                        highScoreValue.text = "SOLO MODE - BEST : " + Five.SecurePrefs.GetInt("user_best_solo_score_follower").Format();
                    else if (mode == 2)
                        highScoreValue.text = "STAY MODE - BEST : " + Five.SecurePrefs.GetLong("user_best_classic_score").Format();
                }
            }

            public RectTransform panelStartsBigger;
            public TextMeshProUGUI textStartsBiggerAmount;
            public TopBar topBar;
            public RectTransform title;
            public TextMeshProUGUI welcomeText;
            public PlayerTag playerTag;
            public PlayButton playButton;
            public RectTransform leftBar;
            public RectTransform rightBar;
            public RectTransform bottomBar;
            public RectTransform panelCrossPromo;
            public RectTransform panelButtons;
            public GridLayoutGroup panelButtonsGrid;
            public RectTransform buttonNoAds;
            public RectTransform panelGDPR;
            /// <summary>
            /// The meshes, the faces and the private lists below share indices, so playerFaces
            /// needs at least as many entries as ShowPlayers reaches in playerMeshes.
            /// </summary>
            public PlayerMeshUpdater[] playerMeshes;
            public PlayerFaceUpdater[] playerFaces;
            public PlayerRadiusDrawer playerCircleRadius;

            /// <summary>
            /// Filled once in Initialize, one entry per player mesh in playerMeshes order.
            /// </summary>
            private List<FollowerIdleAnimationComponent> allPlayerIdleComponent;
            private List<IdleData> originalIdleComponentValues;
            private List<Vector3> allPlayerOriginalPos;
            private List<Vector3> allPlayerOriginalScale;
            private float originalCircleRadius;
            private Vector3 originalPositionTopBar;
            private Vector3 originalScaleTitle;
            private Quaternion originalRotationTitle;
            private Color originalColorWelcomeText;
            private Vector3 originalScalePlayerTag;
            private Vector3 originalScalePlayButton;
            private Vector3 originalPositionLeftBar;
            private Vector3 originalPositionRightBar;
            private Vector3 originalPositionBottomBar;
            private Vector3 originalScaleStartsBigger;
            /// <summary>
            /// Local height each player is lifted by before ShowPlayers drops it back into place.
            /// </summary>
            private float playerAnimationYOffset = 0.5f;
            /// <summary>
            /// On by default; InitializeStartBigger sets it from the remote amount before
            /// Initialize runs.
            /// </summary>
            private bool isStartBiggerSystemEnabled = true;
            private bool isFollowerStartByLevelSystemEnabled = false;
            /// <summary>
            /// Set only by ActivateStartBigger after a successful rewarded ad. While it is set,
            /// Show skips the offer panel and ShowPlayers adds startsBiggerAmount to the reveal
            /// index.
            /// </summary>
            private bool isStartBiggerActive = false;
            private int startsBiggerAmount = 0;

            /// <summary>
            /// Every call refreshes the name, best score and experience. The capture below runs
            /// once because of the initialized guard. After the first run each mesh scale is zero,
            /// so capturing again would store zeros as the originals.
            /// </summary>
            protected override void Initialize()
            {
                base.Initialize();

                bottomBar.gameObject.SetActive(false);
                bottomBar.gameObject.SetActive(true);

                string playerName = Five.SecurePrefs.GetString("player_name");
                long playerExp = Five.SecurePrefs.GetLong("user_exp");

                // initial updates
                playerTag.Initialize(playerName);
                playButton.Initialize();
                topBar.playerExperience.Initialize(playerExp);

                // check if initilaized
                if (initialized) return;

                // save original values
                originalCircleRadius = playerCircleRadius.radius;
                // Radius starts at zero so ShowPlayers can tween it up to the saved value.
                playerCircleRadius.radius = 0;

                allPlayerIdleComponent = new List<FollowerIdleAnimationComponent>(playerMeshes.Length);
                originalIdleComponentValues = new List<IdleData>(playerMeshes.Length);
                allPlayerOriginalPos = new List<Vector3>(playerMeshes.Length);
                allPlayerOriginalScale = new List<Vector3>(playerMeshes.Length);

                for (int i = 0; i < playerMeshes.Length; i++)
                {
                    PlayerMeshUpdater pm = playerMeshes[i];
                    // Each mesh needs a FollowerIdleAnimationComponent on itself or a parent,
                    // because the next lines read its fields.
                    FollowerIdleAnimationComponent idleComponent = playerMeshes[i]
                        .GetComponentInParent<FollowerIdleAnimationComponent>();

                    originalIdleComponentValues.Add(
                        new IdleData() {
                            minTimer = idleComponent.minAnimationTimer,
                            maxTimer = idleComponent.maxAnimationTimer,
                            power = idleComponent.jumpPower,
                        });

                    // Idle animation stays off while the meshes are hidden; ShowPlayers turns it
                    // back on once each mesh lands.
                    idleComponent.systemEnabled = false;

                    allPlayerIdleComponent.Add(idleComponent);
                    allPlayerOriginalPos.Add(pm.transform.localPosition);
                    allPlayerOriginalScale.Add(pm.transform.localScale);
                    pm.transform.localScale = Vector3.zero;
                }

                // The values these helpers return are kept as the targets that Show and Hide tween
                // to and from.
                originalPositionTopBar = topBar.itself.SetToTopAnchored();
                originalPositionLeftBar = leftBar.SetToLeftAnchored();
                originalPositionRightBar = rightBar.SetToRightAnchored();
                originalPositionBottomBar = bottomBar.SetToBottomAnchored();

                originalScaleTitle = title.SetToZeroScale();
                originalRotationTitle = title.SetToZeroRotation();
                originalScalePlayerTag = playerTag.itself.SetToZeroScale();
                originalScalePlayButton = playButton.itself.SetToZeroScale();

                originalScaleStartsBigger = panelStartsBigger.SetToZeroScale();

                // pull everything up
                topBar.itself.localPosition += Vector3.up * Screen.height * 3f;

                initialized = true;
            }

            /// <summary>
            /// Public entry to the protected Initialize, used by
            /// MenuController.InitializeUserInterface.
            /// </summary>
            public void InitializeEmpty()
            {
                Initialize();
            }

            /// <summary>
            /// Disables input and lays tweens on one sequence at absolute times tracked by t.
            /// Example with base.Show returning 0 and animationDuration 0.3: title grows to 115% at
            /// 0, settles and the top bar slides at 0.3, side bars and offer panel at 0.35, tag at
            /// 0.45, play button at 0.6, bottom bar at 0.75, and 0.9 is returned.
            /// </summary>
            public override float Show()
            {
                Five.Singleton<Albeza.AlbezaController>.Instance.DisableInput();

                float t = base.Show();
                Sequence s = DOTween.Sequence();

                s.Insert(t, Utility.Show(title.gameObject, 
                    title.DOScale(originalScaleTitle * 1.15f, animationDuration)));
                t += animationDuration;

                s.Insert(t, Utility.Show(title.gameObject, 
                    title.DOScale(originalScaleTitle, 0.1f)));

                // Players are revealed only when the top bar finishes its slide.
                s.Insert(t, Utility.Show(topBar.itself.gameObject, 
                    topBar.itself.DOLocalMove(originalPositionTopBar, animationDuration, false))
                    .OnComplete(() => {
                        ShowPlayers();
                    }));

                t += 0.05f;

                // The offer panel is shown only while the offer is enabled and not yet taken.
                if (isStartBiggerSystemEnabled && !isStartBiggerActive)
                {
                    s.Insert(t, Utility.Show(panelStartsBigger.gameObject,
                        panelStartsBigger.DOScale(originalScaleStartsBigger, animationDuration)));
                }

                s.Insert(t, Utility.Show(leftBar.gameObject, 
                    leftBar.DOAnchorPos(originalPositionLeftBar, animationDuration, false)));
                s.Insert(t, Utility.Show(rightBar.gameObject, 
                    rightBar.DOAnchorPos(originalPositionRightBar, animationDuration, false)));

                t += 0.1f;

                s.Insert(t, Utility.Show(playerTag.itself.gameObject, 
                    playerTag.itself.DOScale(originalScalePlayerTag, animationDuration)));

                t += animationDuration / 2;

                s.Insert(t, Utility.Show(playButton.itself.gameObject, 
                    playButton.itself.DOScale(originalScalePlayButton, animationDuration)));

                t += animationDuration / 2;

                // Input comes back when the bottom bar, the last tween placed in the sequence,
                // completes.
                s.Insert(t, Utility.Show(bottomBar.gameObject, 
                    bottomBar.DOAnchorPos(originalPositionBottomBar, animationDuration, false))
                    .OnComplete(() =>
                    {
                        Five.Singleton<Albeza.AlbezaController>.Instance.EnableInput();
                    }));

                // extra
                t += animationDuration / 2;

                // Refreshes the consent panel on every show, then opens the GDPR screen if
                // AppController asks for it.
                UpdateGDPRUI();

                if (Five.Singleton<AppController>.Instance.shouldShowGDPR)
                    Five.Singleton<AppController>.Instance.ShowGDPR();

                return t;
            }

            /// <summary>
            /// Starts all hide tweens at once rather than in sequence. It returns twice
            /// animationDuration, which matches the side and bottom bar moves, while the top bar
            /// move runs for four times animationDuration.
            /// </summary>
            public override float Hide()
            {
                base.Hide();

                // Sends the top bar one screen height above its resting position.
                Utility.Hide(topBar.itself.gameObject, topBar.itself.DOAnchorPos(
                    originalPositionTopBar + Vector3.up * Screen.height,
                    animationDuration * 4, false));
                Utility.Hide(title.gameObject, title.DOScale(0, animationDuration));

                if (isStartBiggerSystemEnabled)
                {
                    Utility.Hide(panelStartsBigger.gameObject, panelStartsBigger.DOScale(0, animationDuration));
                }

                Utility.Hide(playerTag.itself.gameObject, playerTag.itself.DOScale(0, animationDuration));
                Utility.Hide(playButton.itself.gameObject, playButton.itself.DOScale(0, animationDuration));
                Utility.Hide(title.gameObject, title.DOScale(0, animationDuration));
                // Side bars leave by one screen width and the bottom bar by one screen height,
                // each over twice animationDuration.
                Utility.Hide(leftBar.gameObject, leftBar.DOAnchorPos(originalPositionLeftBar +
                    Vector3.left * Screen.width, animationDuration * 2, false));
                Utility.Hide(rightBar.gameObject, rightBar.DOAnchorPos(originalPositionRightBar +
                    Vector3.right * Screen.width, animationDuration * 2, false));
                Utility.Hide(bottomBar.gameObject, bottomBar.DOAnchorPos(originalPositionBottomBar +
                    Vector3.down * Screen.height, animationDuration * 2, false));

                HidePlayers();

                return animationDuration * 2;
            }

            public string PlayerTagValue()
            {
                return playerTag.TagValueText();
            }

            /// <summary>
            /// idx is the last mesh index revealed, inclusive. By default idx 2 shows meshes 0 to
            /// 2. With the level system on and Level 3, idx is 4; with the offer active and amount
            /// 2 it becomes 6. Meshes past idx keep their current scale.
            /// </summary>
            private void ShowPlayers()
            {
                // Circle color and each mesh and face are re-read from stored cosmetics on every
                // reveal, so changes made in other scenes show up here.
                playerCircleRadius.UpdateColor(Five.SecurePrefs.GetString("user_equipped_circle"));

                int idx = 2; // start from the 3rd player

                if (isFollowerStartByLevelSystemEnabled)
                    idx = Mathf.Clamp(UserData.Level, 0, UserData.maxLevel) + 1;

                if (isStartBiggerSystemEnabled && isStartBiggerActive)
                    idx += startsBiggerAmount;

                for (int i = 0; i < playerMeshes.Length; i++)
                {
                    if (i > idx)
                        break;

                    PlayerMeshUpdater pm = playerMeshes[i];
                    PlayerFaceUpdater pf = playerFaces[i];

                    pm.UpdateMesh(Five.SecurePrefs.GetString("user_equipped_cosmetic"));
                    pf.UpdateFace(Five.SecurePrefs.GetString("user_equipped_face"));

                    // The lift is added to the current position, so a mesh that is already resting
                    // rises by the offset and drops back over 0.25 s.
                    Vector3 raisedPos = pm.transform.localPosition +
                        new Vector3(0, playerAnimationYOffset, 0);
                    pm.transform.localPosition = raisedPos;
                    pm.transform.localScale = Vector3.zero;

                    // Forces any tween still running on this transform to its end state before the
                    // new drop starts.
                    pm.transform.DOComplete(false);

                    // A for loop shares one i across iterations, so each OnComplete closure needs
                    // its own copy to restore the right idle component.
                    int currentIndex = i;

                    // Scale is set straight to the saved value; only the position is tweened.
                    pm.transform.localScale = allPlayerOriginalScale[i];
                    pm.transform.DOLocalMove(allPlayerOriginalPos[i], 0.25f, false).
                        OnComplete(() =>
                        {
                            FollowerIdleAnimationComponent fic = allPlayerIdleComponent[currentIndex];
                            IdleData idleData = originalIdleComponentValues[currentIndex];

                            fic.minAnimationTimer = idleData.minTimer;
                            fic.maxAnimationTimer = idleData.maxTimer;
                            fic.jumpPower = idleData.power;
                            fic.systemEnabled = true;
                        });
                }

                // The radius is a plain float, so it is tweened through getter and setter lambdas;
                // OutBack overshoots slightly before settling.
                DOTween.To(() =>
                {
                    return playerCircleRadius.radius;
                },
                (float x) =>
                {
                    playerCircleRadius.radius = x;
                }, originalCircleRadius, 0.25f)
                .SetEase(Ease.OutBack);
            }

            /// <summary>
            /// Switches off idle animation for every player, then shrinks all meshes after a 0.05 s
            /// delay and tweens the radius back to zero. Positions are left as they are.
            /// </summary>
            private void HidePlayers()
            {
                for (int i = 0; i < allPlayerIdleComponent.Count; i++)
                {
                    FollowerIdleAnimationComponent fic = allPlayerIdleComponent[i];
                    fic.systemEnabled = false;
                }

                for (int i = 0; i < playerMeshes.Length; i++)
                {
                    playerMeshes[i].transform.DOScale(0, 0.25f)
                        .SetDelay(0.05f).SetEase(Ease.InBack);
                }

                DOTween.To(() =>
                {
                    return playerCircleRadius.radius;
                },
                (float x) =>
                {
                    playerCircleRadius.radius = x;
                }, 0, 0.25f)
                .SetEase(Ease.InBack);
            }

            /// <summary>
            /// Idle settings captured in Initialize and written back when a mesh lands.
            /// </summary>
            private struct IdleData
            {
                public float minTimer;
                public float maxTimer;
                public float power;
            }

            /// <summary>
            /// The panel is hidden first and shown again only if a consent is missing, no
            /// GDPRController instance exists, and GDPR applies.
            /// </summary>
            public void UpdateGDPRUI()
            {
                panelGDPR.gameObject.SetActive(false);
                bool isReady = Five.Singleton<Albeza.AlbezaController>.Instance.AnalyticsConsent
                    && Five.Singleton<Albeza.AlbezaController>.Instance.AdsConsent;

                if (!isReady)
                {
                    if (Five.SceneSingleton<GDPRController>.Instance == null
                        && Five.Singleton<Albeza.AlbezaController>.Instance.IsGDPRApplicable)
                    {
                        panelGDPR.gameObject.SetActive(true);
                    }
                }
            }

            /// <summary>
            /// The flag is set before ShowPlayers so the reveal index includes startsBiggerAmount;
            /// the extra meshes then drop in and the offer panel shrinks away.
            /// </summary>
            public void ActivateStartBigger()
            {
                isStartBiggerActive = true;

                ShowPlayers();

                Utility.Hide(panelStartsBigger.gameObject,
                    panelStartsBigger.DOScale(0, animationDuration));
            }

            /// <summary>
            /// Only stores the flag; it takes effect on the next ShowPlayers call.
            /// </summary>
            public void InitializeFollowerStartByLevelSystem(bool isEnabled)
            {
                isFollowerStartByLevelSystemEnabled = isEnabled;
            }

            /// <summary>
            /// An amount of zero or less turns the offer off and hides its panel; the label shows
            /// the amount prefixed with a plus sign, for example "+3".
            /// </summary>
            public void InitializeStartBigger(int amount)
            {
                startsBiggerAmount = amount;
                isStartBiggerSystemEnabled = amount > 0;

                textStartsBiggerAmount.text = "+" + amount.Format();

                if (!isStartBiggerSystemEnabled)
                {
                    Utility.Hide(panelStartsBigger.gameObject,
                        panelStartsBigger.DOScale(0, animationDuration));
                }
            }

            /// <summary>
            /// Called every frame from MenuController.Update, so it also opens the GDPR screen
            /// whenever AppController asks for it.
            /// </summary>
            public void Update()
            {
                if (Five.Singleton<AppController>.Instance.shouldShowGDPR)
                    Five.Singleton<AppController>.Instance.ShowGDPR();

                // With ads removed, the cross promo is hidden and the buttons sit at x 0 with a
                // grid constraint count of 10. Otherwise they move to x 249 with a constraint
                // count of 2, and the no-ads button is switched on.
                if (Five.Singleton<Albeza.AlbezaController>.Instance.HasRemoveAds)
                {
                    panelCrossPromo.gameObject.SetActive(false);
                    panelButtons.anchoredPosition = new Vector2(
                        0, panelButtons.anchoredPosition.y
                    );
                    panelButtonsGrid.constraintCount = 10;
                }
                else
                {
                    // The cross promo is hidden as soon as a fade runs, a third scene is loaded,
                    // or input is disabled. It returns only when all three conditions clear again.
                    if (panelCrossPromo.gameObject.activeSelf)
                    {
                        if (Five.Singleton<FadeController>.Instance.isFading
                            || SceneManager.sceneCount > 2
                            || !Five.Singleton<Albeza.AlbezaController>.Instance.IsInputEnabled)
                        {
                            panelCrossPromo.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        if (!panelCrossPromo.gameObject.activeSelf
                            && !Five.Singleton<FadeController>.Instance.isFading
                            && SceneManager.sceneCount == 2
                            && Five.Singleton<Albeza.AlbezaController>.Instance.IsInputEnabled)
                        {
                            panelCrossPromo.gameObject.SetActive(true);
                        }
                    }

                    panelButtons.anchoredPosition = new Vector2(
                        249, panelButtons.anchoredPosition.y
                    );
                    panelButtonsGrid.constraintCount = 2;

                    if (!buttonNoAds.gameObject.activeSelf)
                    {
                        buttonNoAds.gameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// One object per selectable map; SetMapMenu decides which is active.
        /// </summary>
        public UserInterface userInterface;
        public GameObject[] maps;

        /// <summary>
        /// Static, so ids queued while other scenes run persist until the menu's next Start drains
        /// them.
        /// </summary>
        private static List<string> newCosmeticIds = new List<string>();

        private string playerName;
        /// <summary>
        /// Overwritten from stored prefs before each promo check.
        /// </summary>
        private float lastPromoShown = -10000;
        private int startsBiggerAmount = 0;

        /// <summary>
        /// Pairs a promo scene with a check that decides whether it may still be shown.
        /// </summary>
        private struct PromoInfo
        {
            public string sceneName;
            public System.Func<bool> isAllowed;
        }

        /// <summary>
        /// Static request flag set outside this class; LoadGacha consumes it and clears it.
        /// </summary>
        public static bool loadGacha = false;

        private List<PromoInfo> promoInfoList;

        private Five.ActionQueue actions;

        /// <summary>
        /// Duplicates are kept, and each queued id becomes its own popup action the next time Start
        /// drains the list.
        /// </summary>
        public static void AddToNewCosmeticQueue(string id)
        {
            newCosmeticIds.Add(id);
        }

        /// <summary>
        /// Builds the promo list once per controller. The winter bundle is looked up here and
        /// captured by the predicate, whose casts need it to be a ShopBundleLimited.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            promoInfoList = new List<PromoInfo>();

            ShopBundle bundleWinter2018 = Follower.Shop.GetBundle("bundle.winter2018");
            promoInfoList.Add(new PromoInfo()
            {
                sceneName = "BundlePromoWinter2018",
                isAllowed = () => {
                    return !Five.Singleton<AppController>.Instance.IsBundleBought("bundle.winter2018") &&
                        ((ShopBundleLimited)bundleWinter2018).IsLimitedPromoStarted() &&
                        !((ShopBundleLimited)bundleWinter2018).IsLimitedPromoExpired();
                }
            });
        }

        /// <summary>
        /// An empty stored name is replaced by "Player" plus a number from 0 to 9999, for example
        /// "Player4821". The result is saved back on every enable.
        /// </summary>
        private void OnEnable()
        {
            playerName = Five.SecurePrefs.GetString("player_name");

            if (playerName == string.Empty)
                playerName = "Player" + Random.Range(0, 10000);

            Five.SecurePrefs.SetString("player_name", playerName);
        }

        private static bool isFirstBuff = true;

        /// <summary>
        /// The order matters: InitializeStartBigger must run before InitializeUserInterface so
        /// Initialize and Show see the right offer state. The interface collapses while the fade
        /// still covers the screen. The action queue and its popups are created only after the fade
        /// has hidden.
        /// </summary>
        private void Start()
        {
            // reset missions on each start
            MissionSet.Current.ResetMissions();

            if (isFirstLaunch)
            {
                isFirstLaunch = false;
                Five.Singleton<Albeza.Tracker>.Instance.FlushLogQueue();
                Five.Singleton<Albeza.Tracker>.Instance.Log("ui.gameplayReady", Albeza.Tracker.PayloadBasic());
            }

            // Kept for StartsBigger, which hands it to GameController after a successful ad.
            startsBiggerAmount = Five.RemoteVars.Get<int>("increase_follower", "follower_start_count");
            bool isStartByLevelSystemEnabled = Five.RemoteVars.Get<int>("followers_count_by_level", "add_followers_by_level") == 1;

            userInterface.InitializeStartBigger(startsBiggerAmount);

            // initial setup (before hide animation)
            InitializeUserInterface();

            FadeController.Hide(() =>
            {
                // show user interface
                ShowUserInterface();

                // create action sequences
                actions = new Five.ActionQueue();

                // Drained from the front, so popups play in the order their ids were queued.
                while (newCosmeticIds.Count > 0)
                {
                    ShowNewCosmetic(newCosmeticIds[0]);
                    newCosmeticIds.RemoveAt(0);
                }

                ShowBuff();

                // gacha
                LoadGacha();

                ShowPromoPopupIfAvailable();
            });
        }

        // seperate methods because we might call the same actions in the middle of the game.
        public void ShowNewCosmetic(string id)
        {
            if (!Cosmetics.IsCosmeticExist(id))
                return;

            bool isInitialized = false;
            bool isSceneLoaded = false;

            Scene newCosmeticScene = SceneManager.GetSceneByName("NewCosmeticPopup");

            actions.Enqueue(new Five.ActionQueue.Action()
            {
                update = () =>
                {
                    if (!isSceneLoaded && !newCosmeticScene.isLoaded)
                    {
                        isSceneLoaded = true;
                        SceneManager.LoadScene("NewCosmeticPopup", LoadSceneMode.Additive);
                    }

                    if (!isInitialized && NewCosmeticPopupController.Instance != null)
                    {
                        isInitialized = true;
                        NewCosmeticPopupController.Instance.Initialize(id);
                    }
                },
                completed = () =>
                {
                    return NewCosmeticPopupController.Instance == null && isInitialized;
                }
            });
        }

        /// <summary>
        /// Queued only when MissionStatus is 1; completes as soon as the DailyChallenge scene is
        /// loaded rather than when it closes.
        /// </summary>
        private void ShowDailyChallenge()
        {
            if (Five.Singleton<HolidayEventController>.Instance.MissionStatus == 1)
            {
                actions.Enqueue(new Five.ActionQueue.Action()
                {
                    start = () =>
                    {
                        SceneManager.LoadScene("DailyChallenge", LoadSceneMode.Additive);
                    },
                    completed = () =>
                    {
                        return SceneManager.GetSceneByName("DailyChallenge").isLoaded;
                    }
                });
            }
        }

        /// <summary>
        /// Checked at most once per app run, because the static isFirstBuff is cleared whether or
        /// not the buff shows. The remote switch must be above 0 and the session id at least 2. A
        /// stored start of 0 shows the buff. A start 10 minutes old or older resets to 0 and shows
        /// it. A start 4 minutes old shows nothing.
        /// </summary>
        private void ShowBuff()
        {
            var isBuffEnabled = Five.RemoteVars.Get<int>("popup_buff", "is_enable");

            var isBuffTimeout = false;

            if (isBuffEnabled > 0 && isFirstBuff && Five.SecurePrefs.GetInt("session_id") >= 2)
            {
                var buffStart = Five.SecurePrefs.GetLong("user_buff_start");

                Debug.Log("User buff start: " + buffStart);

                if (buffStart > 0)
                {
                    // Ticks are 100 ns units, so 10 * TicksPerMinute is 6,000,000,000 ticks.
                    if (System.DateTime.UtcNow.Ticks - buffStart >= 10 * System.TimeSpan.TicksPerMinute)
                    {
                        Five.SecurePrefs.SetLong("user_buff_start", 0);
                        isBuffTimeout = true;
                    }
                }
                else
                {
                    isBuffTimeout = true;
                }

                isFirstBuff = false;
            }

            if (isBuffTimeout)
            {
                actions.Enqueue(new Five.ActionQueue.Action()
                {
                    start = () =>
                    {
                        SceneManager.LoadScene("Buff", LoadSceneMode.Additive);
                    },
                    completed = () =>
                    {
                        return SceneManager.GetSceneByName("Buff").isLoaded;
                    }
                });
            }
        }

        /// <summary>
        /// The static flag is cleared right after queueing, so one request loads the Gacha scene
        /// once. The action completes when GachaController reports done.
        /// </summary>
        private void LoadGacha()
        {
            if (loadGacha)
            {
                actions.Enqueue(new Five.ActionQueue.Action()
                {
                    start = () =>
                    {
                        SceneManager.LoadScene("Gacha", LoadSceneMode.Additive);
                    },
                    completed = () =>
                    {
                        return GachaController.Instance.done;
                    }
                });

                loadGacha = false;
            }
        }

        /// <summary>
        /// actions is null until the fade callback in Start runs, so the queue is only advanced
        /// after that.
        /// </summary>
        private void Update()
        {
            if (actions != null)
                actions.Update();

            userInterface.Update();
        }

        public void InitializeUserInterface()
        {
            userInterface.InitializeEmpty();
            SetMapMenu();
        }

        public void ShowUserInterface()
        {
            userInterface.Show();
        }

        private void HideUserInterface(System.Action<bool> callback)
        {
            StartCoroutine(HideUserInterfaceCoroutine(callback));
        }

        /// <summary>
        /// Waits exactly animationDuration, not the longer durations Hide returns or uses, before
        /// calling back with true.
        /// </summary>
        private IEnumerator HideUserInterfaceCoroutine(System.Action<bool> callback)
        {
            userInterface.Hide();

            yield return new WaitForSeconds(userInterface.animationDuration);

            callback(true);
        }

        /// <summary>
        /// A null or empty name is ignored.
        /// </summary>
        public void ShowPromoPopup(string sceneName)
        {
            if (sceneName == null || sceneName == string.Empty)
                return;

            SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
        }

        /// <summary>
        /// Needs session id at least 2, at least 3 stored wins, and more than 180 s between
        /// Time.time and the stored time. For example, a stored 100 with Time.time 250 gives 150
        /// and nothing is queued. Entries that fail their check are removed from promoInfoList for
        /// good. The first remaining entry is queued as a PromoAction, and the current Time.time is
        /// saved.
        /// </summary>
        public void ShowPromoPopupIfAvailable()
        {
            bool isAdded = false;

            lastPromoShown = Five.SecurePrefs.GetFloat("LastPromoShown");

            if (Five.SecurePrefs.GetInt("session_id") >= 2 && Five.SecurePrefs.GetInt("rate_total_win") >= 3
                && Time.time - lastPromoShown > 3 * 60)
            {
                for (int i = 0; i < promoInfoList.Count; )
                {
                    if (!promoInfoList[i].isAllowed())
                    {
                        promoInfoList.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }

                if (promoInfoList.Count > 0)
                {
                    int idx = 0;

                    if (idx >= promoInfoList.Count)
                        idx = 0;

                    PromoInfo promoInfo = promoInfoList[idx];

                    actions.Enqueue(new PromoAction(promoInfo.sceneName));
                    isAdded = true;

                    idx++;

                    if (idx >= promoInfoList.Count)
                        idx = 0;
                }

                if (isAdded)
                {
                    lastPromoShown = Time.time;
                    Five.SecurePrefs.SetFloat("LastPromoShown", lastPromoShown);
                }
            }
        }

        /// <summary>
        /// Input is disabled before the ad is requested. On success the watch-ads mission advances,
        /// the game gets startsBiggerAmount extra followers and the menu reveals them; on failure
        /// nothing else happens here.
        /// </summary>
        public void StartsBigger()
        {
            Five.Singleton<AppController>.Instance.DisableInputIfRewardedAvailable();

            Five.Singleton<Albeza.AlbezaController>.Instance.ShowRewardedAd((bool success) =>
            {
                if (success)
                {
                    Five.Singleton<AppController>.Instance.IncrementWatchAdsMission();

                    GameController.additionalFollowerCount = startsBiggerAmount;
                    userInterface.ActivateStartBigger();
                }
            }, "Menu");
        }

        /// <summary>
        /// Hides the menu, re-enables input, then shows the EventReward scene and passes the id to
        /// its controller once the scene is ready.
        /// </summary>
        public void ShowEventReward(string id)
        {
            Five.Singleton<Albeza.AlbezaController>.Instance.DisableInput();

            HideUserInterface((bool done) =>
            {
                Five.Singleton<Albeza.AlbezaController>.Instance.EnableInput();

                Five.Singleton<Five.AdditiveSceneManager>.Instance.ShowScene("EventReward",
                    (bool success, Scene scene) =>
                    {
                        Five.SceneSingleton<EventRewardController>.Instance.Show(id);
                    });
            });
        }

        /// <summary>
        /// Each selector button follows the same pattern: input off, hide the menu, wait, input on,
        /// open one additive scene.
        /// </summary>
        public void Settings()
        {
            Five.Singleton<Albeza.AlbezaController>.Instance.DisableInput();

            HideUserInterface((bool done) =>
            {
                Five.Singleton<Albeza.AlbezaController>.Instance.EnableInput();

                Five.Singleton<Five.AdditiveSceneManager>.Instance.ShowScene("Settings");
            });
        }

        /// <summary>
        /// Delegates straight to AppController without hiding the menu.
        /// </summary>
        public void Shop()
        {
            Five.Singleton<AppController>.Instance.OpenShop();
        }

        public void GameModeSelector()
        {
            Five.Singleton<Albeza.AlbezaController>.Instance.DisableInput();

            HideUserInterface((bool done) =>
            {
                Five.Singleton<Albeza.AlbezaController>.Instance.EnableInput();

                Five.Singleton<Five.AdditiveSceneManager>.Instance.ShowScene("GameModeSelector");
            });
        }

        public void CosmeticSelector()
        {
            Five.Singleton<Albeza.AlbezaController>.Instance.DisableInput();

            HideUserInterface((bool done) =>
            {
                Five.Singleton<Albeza.AlbezaController>.Instance.EnableInput();

                Five.Singleton<Five.AdditiveSceneManager>.Instance.ShowScene("Cosmetics");
            });
        }

        public void MapsSelector()
        {
            Five.Singleton<Albeza.AlbezaController>.Instance.DisableInput();

            HideUserInterface((bool done) =>
            {
                Five.Singleton<Albeza.AlbezaController>.Instance.EnableInput();

                Five.Singleton<Five.AdditiveSceneManager>.Instance.ShowScene("MapSelector");
            });
        }

        /// <summary>
        /// Maps stored scene names to a 1-based index. For example "Level2" gives 2, so maps[1] is
        /// activated and all others are switched off. An unknown name, or an index above
        /// maps.Length, only activates maps[0] and leaves the others untouched, so maps must not be
        /// empty.
        /// </summary>
        public void SetMapMenu()
        {
            string sceneName = Five.SecurePrefs.GetString("user_map_scene_name");

            int idx = 0;
            if (sceneName == "Level1" || sceneName == "Level1_new")
                idx = 1;
            else if (sceneName == "Level2")
                idx = 2;
            else if (sceneName == "Level3")
                idx = 3;
            else if (sceneName == "Level4")
                idx = 4;

            if (idx >= 1 && idx <= maps.Length)
            {
                for (int i = 0; i < maps.Length; i++)
                {
                    if (i != idx - 1)
                    {
                        maps[i].SetActive(false);
                    }
                }

                maps[idx - 1].SetActive(true);
            }
            else
            {
                maps[0].SetActive(true);
            }
        }

        /// <summary>
        /// Starts hiding without waiting for it, dims the music, and loads the Loading scene
        /// additively once the fade covers the screen.
        /// </summary>
        public void LoadLoadingScene()
        {
            // disable user interface
            HideUserInterface((bool done) =>
            {
            });

            // menu controller
            Five.SceneSingleton<MainController>.Instance.DimBackgroundMusic(false);

            // fade to loading scene
            FadeController.Show(() =>
            {
                SceneManager.LoadScene("Loading", LoadSceneMode.Additive);
            });
        }

        /// <summary>
        /// Falls back to the name set in OnEnable when the tag field is empty. Behind the fade, the
        /// Game scene is loaded only if it isn't already, and then Loading and Menu are unloaded.
        /// </summary>
        public void LoadGameScene()
        {
            string playerTag = userInterface.PlayerTagValue();

            if (string.IsNullOrEmpty(playerTag))
                playerTag = playerName;

            Five.SecurePrefs.SetString("player_name", playerTag);

            FadeController.Show(() =>
            {
                if (!SceneManager.GetSceneByName("Game").isLoaded)
                    SceneManager.LoadScene("Game", LoadSceneMode.Additive);

                SceneManager.UnloadSceneAsync("Loading");
                SceneManager.UnloadSceneAsync("Menu");
            });
        }

        public void UpdateGDPRUI()
        {
            userInterface.UpdateGDPRUI();
        }

        public void UpdateGDPRUIWait()
        {
            StartCoroutine(UpdateGDPRUIWaitCoroutine());
        }

        /// <summary>
        /// Checks once per frame until no GDPRController instance remains, then refreshes the
        /// consent panel.
        /// </summary>
        private IEnumerator UpdateGDPRUIWaitCoroutine()
        {
            while (GDPRController.Instance != null)
                yield return null;

            userInterface.UpdateGDPRUI();
        }

        /// <summary>
        /// Delegates to AppController, the same call Show and the interface's Update make when
        /// shouldShowGDPR is set.
        /// </summary>
        public void ShowGDPR()
        {
            Five.Singleton<AppController>.Instance.ShowGDPR();
        }
    }


}
