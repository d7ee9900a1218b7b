/*
 * Runs one round of the classic mode. It reads round settings from remote config, then counts down
 * a warm-up with all players frozen. After that it runs the round timer, leaderboard, off-screen
 * arrows and kill banners each frame until the round ends. Timers, the tutorial and the revive
 * window update in Update, while ranking, markers and end checks run in LateUpdate; both share the
 * flags gameStarted, gameEnded and gameStopped. InitializeGame must run before
 * InitializeAfterPlayerSpawned, and the per-frame checks only start working once allPlayers is
 * filled. A death inside the revive window holds the end behind a revive popup; otherwise EndGame
 * ranks the human player, pays rewards, updates stored stats and opens the chest and result
 * screens.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using System.Linq;
using TMPro;
using DG.Tweening;
using Five;
using UnityEngine.SceneManagement;
using Albeza;
using UnityEngine.Events;
using Unity.Entities;

namespace Follower
{
    /// <summary>
    /// The GameFlowController overrides at the top tell the shared spawning code how this mode is
    /// set up; everything after them is this mode's own round logic.
    /// </summary>
    public class ClassicFlowController : GameFlowController
    {
        [Header("GAME DATA")]
        public int totalFollowersCount = 1000;
        /// <summary>
        /// InitializeGame replaces this with the remote value total_player. UpdateKillToEndGame
        /// compares the dead count against it, so it must equal the number of players actually
        /// spawned.
        /// </summary>
        public int totalPlayers = 8;
        /// <summary>
        /// Seconds left in the round. It is overwritten from remote config, then decreased each
        /// frame once gameStarted is set, and clamped at zero.
        /// </summary>
        public float gameTimer = 120.0f;
        /// <summary>
        /// The warm-up coroutine counts this down in place and never restores it.
        /// </summary>
        public float warmUpTimer = 3.0f;
        /// <summary>
        /// How long a mid-round time-left popup stays fully shown between its 0.3 s scale-in and
        /// its scale-out.
        /// </summary>
        public float showTimeDuration = 1.0f;
        /// <summary>
        /// Seconds of play after the start during which a death still offers the revive popup; see
        /// UpdateReviveTimer.
        /// </summary>
        public float reviveTimer = 20.0f;
        /// <summary>
        /// Coin price of a revive; InitializeGame also writes it into textReviveCoinsAmount.
        /// </summary>
        public int reviveByCoinsAmount = 20;

        #region SFX COMPONENTS
        [Header("SFX COMPONENTS")]
        public AudioClip sfxWin;
        public AudioClip sfxLose;
        #endregion

        #region WARMUP UI COMPONENTS
        [Header("WARMUP UI COMPONENTS")]
        public TextMeshProUGUI textWarmUpTimer;
        public RectTransform panelWarmUp;
        public CanvasGroup canvasGroupWarmUp;
        #endregion

        #region ENDTIMER UI COMPONENTS
        [Header("ENDTIMER UI COMPONENTS")]
        public TextMeshProUGUI textEndTimer;
        public RectTransform panelEndTimer;
        public CanvasGroup canvasGroupEnd;
        #endregion

        #region TUTORIAL UI COMPONENTS
        [Header("TUTORIAL UI COMPONENTS")]
        public RectTransform panelTutorial;
        public RectTransform iconArrow;
        public RectTransform iconHand;
        public CanvasGroup canvasGroupTutorial;
        public CanvasGroup canvasGroupArrow;
        public CanvasGroup canvasGroupHand;
        #endregion

        #region TIMER UI COMPONENTS
        [Header("TIMER UI COMPONENTS")]
        public TextMeshProUGUI textGameTimer;
        public TextMeshProUGUI textKillCount;
        #endregion

        #region LEVEL UP & DOWN UI COMPONENTS
        [Header("LEVEL UP & DOWN UI COMPONENTS")]
        public RectTransform iconSizeUp;
        public CanvasGroup canvasGroupSizeUp;
        public RectTransform iconSizeDown;
        public CanvasGroup canvasGroupSizeDown;
        #endregion

        #region RANK UI COMPONENTS
        [Header("RANK UI COMPONENTS")]
        public RankUI[] topRanks;
        public RankUI playerRank;
        #endregion

        #region NAVIGATION UI COMPONENTS
        [Header("NAVIGATION UI COMPONENTS")]
        public GameObject navigationPrefab;
        public Transform panelPlayerNavigation;
        #endregion

        #region REVIVE UI COMPONENTS
        [Header("REVIVE UI COMPONENTS")]
        public RectTransform panelRevive;
        public CanvasGroup canvasGroupPanelRevive;
        public UnityEngine.UI.Image iconReviveCircle;
        public RectTransform panelReviveWatchAds;
        public RectTransform panelReviveCoins;
        public TextMeshProUGUI textReviveCoinsAmount;
        #endregion

        #region Kill Announcement
        [Header("Kill Announcement")]
        public AudioClip audioClipKill;
        public GameObject killAnnouncementPanel;
        public UnityEngine.UI.Image killAnnouncementBackground;
        public TextMeshProUGUI[] killAnnouncementTextTitles;
        public TextMeshProUGUI killAnnouncementTextValue;
        #endregion

        /// <summary>
        /// Kill banner titles indexed by kill count minus one, so AnnounceKill(count) needs count
        /// between 1 and the array length.
        /// </summary>
        public string[] killAnnouncements;

        Player player;
        List<Player> allPlayers;
        List<Player> allPlayersSortByScore;
        List<NavigationUI> allNavigationUI;
        List<GameObject> allInstantiatedObject;
        /// <summary>
        /// Index into showTimeLeftAt of the next threshold to announce; it never moves past the
        /// last entry.
        /// </summary>
        int showTimeLeftIndex;
        /// <summary>
        /// gameStarted turns on after the warm-up; gameStopped marks a death waiting on the revive
        /// popup; gameEnded is set once results are computed and makes any later EndGame call
        /// return early.
        /// </summary>
        bool gameStarted, gameEnded, gameStopped;
        bool isPanelTutorialFadingOut;
        bool isPanelEndTimerFadingOut;
        float warmUpTimerAnimationCounter;
        float endTimerAnimationCounter;
        float totalGameTimer;
        /// <summary>
        /// Seconds of play accumulated by UpdateReviveTimer and compared with reviveTimer.
        /// </summary>
        float reviveTimerCounter;
        /// <summary>
        /// Remaining-time thresholds in seconds, read from first to last, so they must be in
        /// descending order. The array needs at least one entry, because UpdateEndTimer indexes it
        /// on every frame once gameStarted is set. Reaching the last entry starts the live
        /// countdown.
        /// </summary>
        public float[] showTimeLeftAt;
        /// <summary>
        /// Cleared when the revive window runs out or once the popup has been offered, so a round
        /// offers at most one revive.
        /// </summary>
        bool isRevivable = true;
        /// <summary>
        /// Set by every revive popup button, so the popup's 5 s countdown does not also run the
        /// no-thanks path.
        /// </summary>
        bool isWindowReviveClicked;
        /// <summary>
        /// Delay in seconds before the revive popup and before the result screens appear, leaving
        /// time for the win or lose sound.
        /// </summary>
        float endDelay = 1.0f;
        /// <summary>
        /// Set only by the rewarded-ad revive, then passed on to the result screen.
        /// </summary>
        bool shouldShowRewardedAds;
        /// <summary>
        /// Set when the popup closes through no-thanks, clicked or timed out, so the results come
        /// without a second sound and without the end delay.
        /// </summary>
        bool bypassEndSoundAndDelay;
        /// <summary>
        /// Current kill banner sequence; AnnounceKill completes it before building a new one.
        /// </summary>
        Sequence sequence;
        /// <summary>
        /// Remote switch read in InitializeGame; while it is off, EndGame never opens the revive
        /// popup.
        /// </summary>
        bool reviveEnabled;

        public override bool IsRandomizePOV()
        {
            return true;
        }

        public override bool StartsWithFollower()
        {
            return true;
        }

        public override bool SpawnSeparately()
        {
            // SpawnSeparately and SpawnInCircle read the same remote value: 1 selects separate
            // spawns, 0 the circle, and any other value makes both false.
            return RemoteVars.Get<int>("player_spawn", "classic") == 1;
        }

        public override bool SpawnInCircle()
        {
            return RemoteVars.Get<int>("player_spawn", "classic") == 0;
        }

        public override int TotalPlayers()
        {
            return totalPlayers;
        }

        public override bool IsSpeedConstant()
        {
            return false;
        }

        public override int TotalFollowers()
        {
            return totalFollowersCount;
        }

        public override void InitializeGame()
        {
            base.InitializeGame();

            // Starts the additive load of the result scene now, so its controller exists well
            // before the round ends.
            LoadResultScreen();
            reviveEnabled = RemoteVars.Get<int>("game_revive", "can_revive") == 1;
            // The remote values override the inspector values of totalPlayers and gameTimer, and
            // the lists below are sized from the remote count.
            totalPlayers = Five.RemoteVars.Get<int>("total_player_classic", "total_player");
            allPlayers = new List<Player>(totalPlayers);
            allPlayersSortByScore = new List<Player>(totalPlayers);
            // One navigation arrow per bot, which assumes a single human player.
            allNavigationUI = new List<NavigationUI>(totalPlayers - 1);

            panelEndTimer.gameObject.SetActive(false);

            gameTimer = Five.RemoteVars.Get<float>("game_time_classic", "time");
            // Ceil keeps the shown seconds from dropping early; for example, 119.2 is shown as
            // 120.
            textGameTimer.text = ToTimer((long)Mathf.Ceil(gameTimer));

            textWarmUpTimer.text = warmUpTimer.Format();
            // Each animated panel starts at zero scale and zero alpha so the warm-up coroutine can
            // pop it in.
            panelWarmUp.localScale = Vector3.zero;
            canvasGroupWarmUp.alpha = 0.0f;

            panelTutorial.localScale = Vector3.zero;
            canvasGroupTutorial.alpha = 0.0f;

            iconArrow.localScale = Vector3.zero;
            canvasGroupArrow.alpha = 0.0f;

            iconHand.localScale = Vector3.zero;
            canvasGroupHand.alpha = 0.0f;

            panelRevive.localScale = Vector3.zero;
            canvasGroupPanelRevive.alpha = 0.0f;
            textReviveCoinsAmount.text = reviveByCoinsAmount.Format();

            // Kept as the starting length so EndGame can report the whole seconds played.
            totalGameTimer = gameTimer;
        }

        public override void InitializeAfterPlayerSpawned(Player player, List<Player> allPlayers)
        {
            // Runs as a coroutine so the warm-up can advance frame by frame; this call returns at
            // once.
            StartCoroutine(InitializeAfterPlayerSpawnedCoroutine(player, allPlayers));
        }

        IEnumerator InitializeAfterPlayerSpawnedCoroutine(Player player, List<Player> allPlayers)
        {
            // Replaces the empty list made in InitializeGame. From here on, the LateUpdate checks
            // that return on an empty list start doing work.
            this.allPlayers = allPlayers;
            this.player = player;

            for (int i = 0; i < allPlayers.Count; i++)
            {
                Player p = allPlayers[i];

                // Arrows are made only for bots and in list order. So allNavigationUI[i - 1]
                // matches allPlayers[i] only while the human player sits at index 0; the
                // indicator, skull and RemoveNavigation code all rely on this.
                if (p.IsBot)
                {
                    NavigationUI newNavigationUI = Instantiate(navigationPrefab).GetComponent<NavigationUI>();
                    if (newNavigationUI != null)
                    {
                        newNavigationUI.transform.SetParent(panelPlayerNavigation);
                        newNavigationUI.transform.localScale = Vector3.one;
                        newNavigationUI.Init(p.PlayerName, p.radiusColor);
                        newNavigationUI.HideSkull();
                        allNavigationUI.Add(newNavigationUI);
                        if (OnInstantiatedGameObjectEvent != null)
                        {
                            OnInstantiatedGameObjectEvent.Invoke(newNavigationUI.gameObject);
                        }
                    }
                }

                if (!p.IsBot)
                {
                    // The size-up and size-down icons respond only to the human player's level
                    // changes.
                    p.OnLevelUp.AddListener(ShowSizeUp);
                    p.OnLevelDown.AddListener(ShowSizeDown);
                }

                // Every player, the human included, reports deaths here; RemoveNavigation ignores
                // the human.
                p.OnKilled.AddListener(RemoveNavigation);
            }

            // Players stay frozen through the warm-up and are enabled only after it ends.
            DisableAllPlayerFunctionality();

            // These rows are filled in spawn order, not by score; UpdateRank re-sorts them on
            // every LateUpdate. Rows beyond the player count stay hidden: with 5 rows and 3
            // players, rows 4 and 5 stay off.
            for (int i = 0; i < topRanks.Length; i++)
            {
                RankUI rank = topRanks[i];
                rank.gameObject.SetActive(false);

                if (i >= allPlayers.Count)
                {
                    break;
                }

                rank.Initialize();
                rank.gameObject.SetActive(true);
                rank.Set(i + 1, allPlayers[i].FollowersCount, allPlayers[i].PlayerName, allPlayers[i].IsBot, allPlayers[i].RankColor);
                rank.IsShowing = true;
            }

            // The separate row for the human player starts hidden; UpdateRank shows it whenever
            // the player is outside the top rows.
            playerRank.Initialize();
            playerRank.Hide(true, false);

            // This local sequence hides the field of the same name, so the kill banner's stored
            // sequence is left alone.
            Sequence sequence = DOTween.Sequence();
            sequence.Insert(0.0f, panelWarmUp.transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutBack));
            sequence.Insert(0.0f, canvasGroupWarmUp.DOFade(1.0f, 0.1f));

            // The tutorial pieces pop in 0.05 s apart: first the panel, then the arrow, then the
            // hand.
            sequence = DOTween.Sequence();
            sequence.Insert(0.05f, panelTutorial.transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutBack));
            sequence.Insert(0.05f, canvasGroupTutorial.DOFade(1.0f, 0.1f));

            sequence.Insert(0.1f, iconArrow.transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutBack));
            sequence.Insert(0.1f, canvasGroupArrow.DOFade(1.0f, 0.1f));

            sequence.Insert(0.15f, iconHand.transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutBack));
            sequence.Insert(0.15f, canvasGroupHand.DOFade(1.0f, 0.1f));

            // Counts down with the frame time while the text shows the ceiling; for example, 2.4 s
            // left shows 3.
            while (warmUpTimer > 0.0f)
            {
                textWarmUpTimer.text = Mathf.CeilToInt(warmUpTimer).Format();
                warmUpTimer -= Time.deltaTime;
                warmUpTimerAnimationCounter += Time.deltaTime;

                // Once per elapsed second, keeping the remainder, the digit is squashed, stretched
                // and restored in three 0.05 s tweens.
                if (warmUpTimerAnimationCounter >= 1.0f)
                {
                    warmUpTimerAnimationCounter--;

                    textWarmUpTimer.transform.DOScale(new Vector3(1.2f, 0.8f), 0.05f).OnComplete(() =>
                    {
                        textWarmUpTimer.transform.DOScale(new Vector3(0.8f, 1.2f), 0.05f).OnComplete(() =>
                        {
                            textWarmUpTimer.transform.DOScale(1.0f, 0.05f);
                        });
                    });
                }

                yield return null;
            }

            // The loop exits with the timer at or below zero, so "0" is written explicitly.
            textWarmUpTimer.text = "0";

            sequence = DOTween.Sequence();
            sequence.Insert(0.0f, panelWarmUp.transform.DOScale(0.0f, 0.3f).SetEase(Ease.InBack));
            sequence.Insert(0.0f, canvasGroupWarmUp.DOFade(0.0f, 0.1f));

            // The flag is set before the event fires and before players are enabled, so listeners
            // and the per-frame updates already see a started game.
            gameStarted = true;
            if (OnGameStartedEvent != null)
            {
                OnGameStartedEvent.Invoke();
            }
            EnableAllPlayerFunctionality();
        }

        public override void SetAllInstantiatedObject(List<GameObject> allInstantiatedObject)
        {
            // Stored for the result screen, which receives it in ShowResultScreenCoroutine.
            this.allInstantiatedObject = allInstantiatedObject;
        }

        void DisableAllPlayerFunctionality()
        {
            for (int i = 0; i < allPlayers.Count; i++)
            {
                allPlayers[i].DisableAllFunctionality();
            }
        }

        void EnableAllPlayerFunctionality()
        {
            for (int i = 0; i < allPlayers.Count; i++)
            {
                allPlayers[i].EnableAllFunctionality();
            }
        }

        /// <summary>
        /// Timers and input are handled in Update; ranking, markers and end checks follow in
        /// LateUpdate.
        /// </summary>
        private void Update()
        {
            UpdateTutorialState();
            UpdateGameTimer();
            UpdateEndTimer();
            UpdateReviveTimer();
        }

        void UpdateTutorialState()
        {
            // The first frame with the left mouse button held after the start begins the tutorial
            // fade-out, and only once.
            if (!isPanelTutorialFadingOut && Input.GetMouseButton(0) && gameStarted)
            {
                isPanelTutorialFadingOut = true;
                Sequence sequence = DOTween.Sequence();
                sequence.Insert(0.0f, panelTutorial.transform.DOScale(0.0f, 0.3f).SetEase(Ease.InBack));
                sequence.Insert(0.0f, canvasGroupTutorial.DOFade(0.0f, 0.1f));
            }
        }

        void UpdateGameTimer()
        {
            if (!gameStarted)
            {
                return;
            }

            if (gameEnded)
            {
                return;
            }

            // Clamped so the shown time and the later win rule never see a negative value.
            gameTimer = Mathf.Max(0, gameTimer - Time.deltaTime);
            textGameTimer.text = ToTimer((long)Mathf.Ceil(gameTimer));

            // A time-out calls EndGame(false), which can still open the revive popup if the window
            // is open; the gameStopped check keeps this from firing while the popup is up.
            if (gameTimer <= 0.0f && !gameStopped)
            {
                EndGame(false);
            }
        }

        void UpdateEndTimer()
        {
            if (!gameStarted)
            {
                return;
            }

            // Example with thresholds 60, 30 and 10. At 60 s and at 30 s a popup shows the seconds
            // for showTimeDuration and then hides. From 10 s on, the panel stays up and counts
            // down live.
            if (gameTimer <= showTimeLeftAt[showTimeLeftIndex])
            {
                bool lastTimeLeftAt = false;
                if (showTimeLeftIndex == showTimeLeftAt.Length - 1)
                {
                    lastTimeLeftAt = true;
                }

                // The index stops at the last entry, so once that entry is reached this branch
                // runs on every frame.
                if (showTimeLeftIndex + 1 < showTimeLeftAt.Length)
                {
                    showTimeLeftIndex++;
                }

                if (!lastTimeLeftAt)
                {
                    // If the previous popup is still visible, this threshold shows nothing, even
                    // though the index has already moved on.
                    if (!panelEndTimer.gameObject.activeSelf)
                    {
                        panelEndTimer.gameObject.SetActive(true);
                        textEndTimer.text = Mathf.CeilToInt(gameTimer).Format() + "s";
                        panelEndTimer.localScale = Vector3.zero;
                        canvasGroupEnd.alpha = 0.0f;

                        Sequence sequence = DOTween.Sequence();
                        sequence.Insert(0.0f, panelEndTimer.transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutBack));
                        sequence.Insert(0.0f, canvasGroupEnd.DOFade(1.0f, 0.1f));
                        sequence.AppendInterval(showTimeDuration);
                        sequence.Append(panelEndTimer.transform.DOScale(0.0f, 0.3f).SetEase(Ease.InBack));
                        sequence.Append(canvasGroupEnd.DOFade(0.0f, 0.1f));
                        // Deactivating the panel at the end lets the activeSelf check open the
                        // next popup.
                        sequence.OnComplete(() => { panelEndTimer.gameObject.SetActive(false); });
                    }
                }
                else
                {
                    // For the last threshold, the panel is shown once and then left up.
                    if (!panelEndTimer.gameObject.activeSelf)
                    {
                        panelEndTimer.gameObject.SetActive(true);
                        panelEndTimer.localScale = Vector3.zero;
                        canvasGroupEnd.alpha = 0.0f;

                        Sequence sequence = DOTween.Sequence();
                        sequence.Insert(0.0f, panelEndTimer.transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutBack));
                        sequence.Insert(0.0f, canvasGroupEnd.DOFade(1.0f, 0.1f));
                    }

                    textEndTimer.text = Mathf.CeilToInt(gameTimer).Format() + "s";
                    // The same once-per-second pulse as the warm-up digit.
                    endTimerAnimationCounter += Time.deltaTime;

                    if (endTimerAnimationCounter >= 1.0f)
                    {
                        endTimerAnimationCounter--;

                        textEndTimer.transform.DOScale(new Vector3(1.2f, 0.8f), 0.05f).OnComplete(() =>
                        {
                            textEndTimer.transform.DOScale(new Vector3(0.8f, 1.2f), 0.05f).OnComplete(() =>
                            {
                                textEndTimer.transform.DOScale(1.0f, 0.05f);
                            });
                        });
                    }
                }
            }

            // Once time is out, the panel shrinks and fades after a 1 s delay, and only once.
            if (gameTimer <= 0.0f && !isPanelEndTimerFadingOut)
            {
                isPanelEndTimerFadingOut = true;
                Sequence sequence = DOTween.Sequence();
                sequence.Insert(1.0f, panelEndTimer.transform.DOScale(0.0f, 0.3f).SetEase(Ease.InBack));
                sequence.Insert(1.0f, canvasGroupEnd.DOFade(0.0f, 0.1f));
            }
        }

        void UpdateReviveTimer()
        {
            if (!gameStarted)
            {
                return;
            }

            if (gameEnded)
            {
                return;
            }

            if (!isRevivable)
            {
                return;
            }

            // Counts only while the round is started, not ended and still revivable. For example,
            // with reviveTimer at 20, a death at 25 s of play skips the popup.
            reviveTimerCounter += Time.deltaTime;
            if (reviveTimerCounter >= reviveTimer)
            {
                isRevivable = false;
            }
        }

        private void LateUpdate()
        {
            // Order matters here: UpdateRank refills allPlayersSortByScore, which UpdateRankMesh
            // and EndGame then read in the same frame.
            UpdateRank();
            UpdateRankMesh();
            UpdateNavigationSkull();
            UpdatePlayerIndicator();
            UpdateKillCount();
            UpdateKillToEndGame();
            UpdatePlayerNameScale();
        }

        void UpdateRank()
        {
            if (allPlayers.Count <= 0)
            {
                return;
            }

            // Rebuilt from scratch every frame. The bubble sort below orders by FollowersCount,
            // highest first, and its strict less-than keeps tied players in allPlayers order.
            allPlayersSortByScore.Clear();
            for (int i = 0; i < allPlayers.Count; i++)
            {
                allPlayersSortByScore.Add(allPlayers[i]);
            }

            Player temp = null;
            for (int i = 0; i < allPlayersSortByScore.Count; i++)
            {
                for (int j = 0; j < allPlayersSortByScore.Count - 1; j++)
                {
                    if (allPlayersSortByScore[j].FollowersCount < allPlayersSortByScore[j + 1].FollowersCount)
                    {
                        temp = allPlayersSortByScore[j + 1];
                        allPlayersSortByScore[j + 1] = allPlayersSortByScore[j];
                        allPlayersSortByScore[j] = temp;
                    }
                }
            }

            bool isPlayerOnTop5 = false;
            // Fills at most topRanks.Length rows. A dead player's row is hidden but still set, and
            // that player keeps their place in the order.
            for (int i = 0; i < topRanks.Length && i < allPlayersSortByScore.Count; i++)
            {
                RankUI rank = topRanks[i];
                if (!allPlayersSortByScore[i].gameObject.activeSelf)
                {
                    if (rank.IsShowing)
                    {
                        rank.Hide(false, true);
                    }
                }
                else
                {
                    if (!rank.IsShowing)
                    {
                        rank.Show(false);
                    }
                }

                rank.Set(i + 1, allPlayersSortByScore[i].FollowersCount, allPlayersSortByScore[i].PlayerName, allPlayersSortByScore[i].IsBot, allPlayersSortByScore[i].RankColor);

                // Any non-bot in the shown rows means the human player is already listed.
                if (!allPlayersSortByScore[i].IsBot)
                {
                    isPlayerOnTop5 = true;
                }
            }

            if (!isPlayerOnTop5)
            {
                // Position in the full sorted list, shown 1-based; for example, index 6 shows as
                // rank 7.
                int rank = allPlayersSortByScore.IndexOf(player);
                playerRank.Set(rank + 1, player.FollowersCount, player.PlayerName, player.IsBot, player.RankColor);

                if (player.gameObject.activeSelf)
                {
                    if (!playerRank.IsShowing)
                    {
                        playerRank.Show(false);
                    }
                }
                else
                {
                    if (playerRank.IsShowing)
                    {
                        playerRank.Hide(false, false);
                    }
                }
            }
            else
            {
                if (playerRank.IsShowing)
                {
                    playerRank.Hide(false, false);
                }
            }
        }

        void UpdateNavigationSkull()
        {
            if (!gameStarted)
            {
                return;
            }

            if (allPlayers.Count <= 0)
            {
                return;
            }

            if (player == null)
            {
                return;
            }

            // A bot's arrow gets a skull when the bot's level is above the human's; equal levels
            // show no skull.
            int currentPlayerLevel = player.CurrentLevel;
            for (int i = 0; i < allPlayers.Count; i++)
            {
                Player x = allPlayers[i];
                if (x == null)
                {
                    continue;
                }

                if (!x.gameObject.activeSelf)
                {
                    continue;
                }

                if (x != player)
                {
                    // Uses the arrow mapping that assumes the human player is at index 0.
                    NavigationUI navigation = allNavigationUI[i - 1];
                    if (x.CurrentLevel > currentPlayerLevel)
                    {
                        navigation.ShowSkull();
                    }
                    else
                    {
                        navigation.HideSkull();
                    }

                }
            }
        }

        void UpdateRankMesh()
        {
            if (!gameStarted)
            {
                return;
            }

            if (allPlayersSortByScore.Count <= 0)
            {
                return;
            }

            if (player == null)
            {
                return;
            }

            int currentPlayerLevel = player.CurrentLevel;
            for (int i = 0; i < allPlayersSortByScore.Count; i++)
            {
                Player x = allPlayersSortByScore[i];
                // The leader gets a trophy once it is above level 0. Other players above the
                // human's level get a skull, and everyone else has both markers cleared.
                if (i == 0 && x.CurrentLevel > 0)
                {
                    x.ShowTrophy();
                }
                else if (x.CurrentLevel > currentPlayerLevel)
                {
                    x.ShowSkull();
                }
                else
                {
                    x.HideSkull();
                    x.HideTrophy();
                }
            }
        }

        void UpdatePlayerIndicator()
        {
            if (!gameStarted)
            {
                return;
            }

            for (int i = 0; i < allPlayers.Count; i++)
            {
                Player x = allPlayers[i];
                if (x == null)
                {
                    continue;
                }

                if (!x.gameObject.activeSelf)
                {
                    continue;
                }

                if (x != player)
                {
                    NavigationUI navigation = allNavigationUI[i - 1];
                    // Only live bots that are off screen get an arrow; on-screen bots have theirs
                    // hidden.
                    if (!x.IsOnScreen)
                    {
                        Vector3 screenPos = SceneSingleton<CameraController>.Instance.MainCamera.WorldToViewportPoint(x.transform.position);
                        // A point behind the camera gives mirrored viewport coordinates, so the
                        // point is negated to make the arrow face the side the target is really
                        // on.
                        if (screenPos.z <= 0.0f)
                        {
                            screenPos *= -1.0f;
                        }
                        // Maps the viewport range 0..1 to -1..1 around the centre, then scales so
                        // the larger axis becomes ±0.4, and shifts back. This pins the arrow to a
                        // box 10% in from the edges. Example: viewport (1.5, 0.75) becomes (2,
                        // 0.5), max 2, then (0.4, 0.1) + 0.5 = (0.9, 0.6).
                        Vector2 onScreenPos = new Vector2(screenPos.x - 0.5f, screenPos.y - 0.5f) * 2.0f;
                        float max = Mathf.Max(Mathf.Abs(onScreenPos.x), Mathf.Abs(onScreenPos.y));
                        onScreenPos = (onScreenPos / (max * 2.5f)) + new Vector2(0.5f, 0.5f);
                        navigation.transform.position = SceneSingleton<CameraController>.Instance.MainCamera.ViewportToScreenPoint(new Vector3(onScreenPos.x, onScreenPos.y, 0.0f));

                        // The arrow turns about z, using the z angle of a look rotation toward the
                        // adjusted point.
                        Quaternion heightCompRotation = Quaternion.LookRotation(screenPos, Vector3.forward);
                        navigation.transform.rotation = Quaternion.Euler(navigation.transform.rotation.x, navigation.transform.rotation.y, heightCompRotation.eulerAngles.z);

                        navigation.gameObject.SetActive(true);
                    }
                    else
                    {
                        navigation.gameObject.SetActive(false);
                    }

                }
            }
        }

        void UpdateKillCount()
        {
            if (player == null)
            {
                return;
            }

            textKillCount.text = "ELIMINATIONS : " + player.killCount.Format();
        }

        void UpdateKillToEndGame()
        {
            // gameStopped holds these checks while the revive popup is open, so the still-inactive
            // human does not end the round a second time.
            if (gameEnded)
            {
                return;
            }

            if (gameStopped)
            {
                return;
            }

            if (allPlayers.Count <= 0)
            {
                return;
            }

            bool shouldEndGame = false;
            bool isPlayerWin = true;
            // The human's death ends the round as a loss, and EndGame may then offer a revive.
            if (!player.gameObject.activeSelf)
            {
                isPlayerWin = false;
                shouldEndGame = true;
            }

            // Inactive objects count as dead, the human included. With totalPlayers at 8, seven
            // inactive players end the round; if the human is the one still active, isPlayerWin
            // stays true and the revive popup is skipped.
            int countPlayerDead = 0;
            for (int i = 0; i < allPlayers.Count; i++)
            {
                if (!allPlayers[i].gameObject.activeSelf)
                {
                    countPlayerDead++;
                }
            }

            if (countPlayerDead == totalPlayers - 1)
            {
                shouldEndGame = true;
            }

            if (shouldEndGame)
            {
                EndGame(isPlayerWin);
            }
        }

        void UpdatePlayerNameScale()
        {
            if (!gameStarted)
            {
                return;
            }

            for (int i = 0; i < allPlayers.Count; i++)
            {
                if (allPlayers[i] != player)
                {
                    // Scales each other player's name tag and its background by the ratio of body
                    // scales, so every tag matches the human's tag size in world units. Example:
                    // human body 2 and name 0.5, other body 1, gives 0.5 * 2 / 1 = 1.
                    float currentNameScale = player.textName.transform.localScale.x * (player.transform.localScale.x / allPlayers[i].transform.localScale.x);
                    float currentBackgroundScale = player.backgroundName.transform.localScale.x * (player.transform.localScale.x / allPlayers[i].transform.localScale.x);
                    allPlayers[i].textName.transform.localScale = currentNameScale * Vector3.one;
                    allPlayers[i].backgroundName.transform.localScale = currentBackgroundScale * Vector3.one;
                }
            }
        }

        void ShowSizeUp()
        {
            // Resets and reactivates the icon on every level-up, so each call restarts from zero
            // scale; tweens from an earlier call are not killed.
            iconSizeUp.transform.localScale = Vector3.zero;
            canvasGroupSizeUp.alpha = 0.0f;
            iconSizeUp.gameObject.SetActive(true);

            Sequence sequence = DOTween.Sequence();
            sequence.Insert(0.0f, iconSizeUp.transform.DOScale(1.0f, 0.5f).SetEase(Ease.OutBack));
            sequence.Insert(0.0f, canvasGroupSizeUp.DOFade(1.0f, 0.25f));

            // AppendInterval stretches the sequence to 2.5 s. The inserts at 1.1 s then grow the
            // icon to 1.5 and fade it out, leaving it active at alpha 0.
            sequence.AppendInterval(2.0f);

            sequence.Insert(1.1f, iconSizeUp.transform.DOScale(1.5f, 0.5f));
            sequence.Insert(1.1f, canvasGroupSizeUp.DOFade(0.0f, 0.25f));
        }

        void ShowSizeDown()
        {
            iconSizeDown.transform.localScale = Vector3.zero;
            canvasGroupSizeDown.alpha = 0.0f;
            iconSizeDown.gameObject.SetActive(true);

            Sequence sequence = DOTween.Sequence();
            sequence.Insert(0.0f, iconSizeDown.transform.DOScale(1.0f, 0.5f).SetEase(Ease.OutBack));
            sequence.Insert(0.0f, canvasGroupSizeDown.DOFade(1.0f, 0.25f));

            // Same timing as ShowSizeUp.
            sequence.AppendInterval(2.0f);

            sequence.Insert(1.1f, iconSizeDown.transform.DOScale(1.5f, 0.5f));
            sequence.Insert(1.1f, canvasGroupSizeDown.DOFade(0.0f, 0.25f));
        }

        void RemoveNavigation(Player killedPlayer)
        {
            if (allPlayers.Count <= 0)
            {
                return;
            }

            // The human player has no arrow.
            if (killedPlayer == player)
            {
                return;
            }

            int index = allPlayers.IndexOf(killedPlayer);
            // index - 1 maps the bot to its arrow, assuming the human is at index 0.
            if (index != -1)
            {
                allNavigationUI[index - 1].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// count picks the title killAnnouncements[count - 1], so it must be at least 1. Timeline
        /// in seconds: the background fades in from 0 to 0.25. The titles pop to 1.2 by 0.375 and
        /// settle at 1.0 by 0.5, while the value text fades in from 0.375 to 0.625. After a 2 s
        /// hold, titles and value go out from 2.5 to 2.625, and the background fades from 2.625 to
        /// 2.875.
        /// </summary>
        public void AnnounceKill(int count, string killedPlayerName)
        {
            float animationDuration = 0.25f;
            Singleton<AudioManager>.Instance.Play(audioClipKill);
            // Every part starts transparent or at zero scale so the sequence below can bring it
            // in.
            killAnnouncementBackground.SetToTransparent();

            foreach (TextMeshProUGUI t in killAnnouncementTextTitles)
            {
                t.rectTransform.SetToZeroScale();
                t.text = killAnnouncements[count - 1];
            }

            killAnnouncementTextValue.SetToTransparent();
            killAnnouncementTextValue.text = "You eliminated " + killedPlayerName;

            float totalSequenceDelay = 0.0f;
            if (sequence != null)
            {
                // Completing the running banner jumps it to its end state, so a quick second kill
                // restarts the banner rather than layering two sequences.
                sequence.Complete();
            }

            sequence = DOTween.Sequence();
            sequence.Insert(totalSequenceDelay, killAnnouncementBackground.gameObject.Show(killAnnouncementBackground.DOFade(1.0f, animationDuration)));
            totalSequenceDelay += animationDuration;

            foreach (TextMeshProUGUI t in killAnnouncementTextTitles)
            {
                sequence.Insert(totalSequenceDelay, t.gameObject.Show(t.rectTransform.DOScale(1.2f, animationDuration / 2.0f)));
            }

            totalSequenceDelay += animationDuration / 2.0f;
            foreach (TextMeshProUGUI t in killAnnouncementTextTitles)
            {
                sequence.Insert(totalSequenceDelay, t.gameObject.Show(t.rectTransform.DOScale(1.0f, animationDuration / 2.0f)));
            }

            sequence.Insert(totalSequenceDelay, killAnnouncementTextValue.gameObject.Show(killAnnouncementTextValue.DOFade(1.0f, animationDuration)));
            totalSequenceDelay += animationDuration / 2.0f;
            totalSequenceDelay += 2.0f;

            foreach (TextMeshProUGUI t in killAnnouncementTextTitles)
            {
                sequence.Insert(totalSequenceDelay, t.gameObject.Hide(t.rectTransform.DOScale(0.0f, animationDuration / 2.0f)));
            }

            sequence.Insert(totalSequenceDelay, killAnnouncementTextValue.gameObject.Hide(killAnnouncementTextValue.DOFade(0.0f, animationDuration / 2.0f)));

            totalSequenceDelay += animationDuration / 2.0f;
            sequence.Insert(totalSequenceDelay, killAnnouncementBackground.gameObject.Hide(killAnnouncementBackground.DOFade(0.0f, animationDuration)));
            totalSequenceDelay += animationDuration;
        }

        public void HideKillAnnouncement() {

            // Fades the banner out after 2 s on a sequence of its own; the stored AnnounceKill
            // sequence is neither completed nor replaced.
            StartCoroutine(HideKillAnnouncementCoroutine());
        }

        public IEnumerator HideKillAnnouncementCoroutine()
        {
            float animationDuration = 0.25f;
            float totalSequenceDelay = 0.0f;

            yield return new WaitForSeconds(2);

            // Same hide steps as the end of AnnounceKill: titles and value shrink and fade in
            // 0.125 s, then the background fades over 0.25 s.
            Sequence sequence = DOTween.Sequence();

            foreach (TextMeshProUGUI t in killAnnouncementTextTitles)
            {
                sequence.Insert(totalSequenceDelay, t.gameObject.Hide(t.rectTransform.DOScale(0.0f, animationDuration / 2.0f)));
            }

            sequence.Insert(totalSequenceDelay, killAnnouncementTextValue.gameObject.Hide(killAnnouncementTextValue.DOFade(0.0f, animationDuration / 2.0f)));

            totalSequenceDelay += animationDuration / 2.0f;
            sequence.Insert(totalSequenceDelay, killAnnouncementBackground.gameObject.Hide(killAnnouncementBackground.DOFade(0.0f, animationDuration)));
            totalSequenceDelay += animationDuration;
        }

        void CloseRevivePopup(System.Action callback)
        {
            // Kills tweens still running on the panel, such as its delayed open, so they cannot
            // override the close animation.
            panelRevive.DOKill();
            canvasGroupPanelRevive.DOKill();

            panelRevive.DOScale(0.0f, 0.25f).SetEase(Ease.InBack);
            // The callback runs when the 0.25 s fade finishes.
            canvasGroupPanelRevive.DOFade(0.0f, 0.25f).OnComplete(() => {
                if (callback != null)
                {
                    callback.Invoke();
                }
            });
        }

        /// <summary>
        /// Each popup button sets isWindowReviveClicked first, so the popup countdown does not also
        /// end the round, and blocks input until the popup has closed.
        /// </summary>
        public void OnReviveByAdsClicked()
        {
            isWindowReviveClicked = true;
            Singleton<AlbezaController>.Instance.DisableInput();
            // Only this path flags rewarded ads for the result screen; no ad is shown in this
            // method.
            shouldShowRewardedAds = true;
            CloseRevivePopup(() => {
                Singleton<AlbezaController>.Instance.EnableInput();
                Revive();
            });

        }

        public void OnReviveByCoinClicked()
        {
            // With too few coins, the popup stays open and its countdown keeps running.
            if (UserData.Coins < reviveByCoinsAmount)
            {
                MNPopup popup = new MNPopup("Oops!", "Not enough coins!");
                popup.AddAction("Ok", () => { });
                popup.Show();
                return;
            }

            isWindowReviveClicked = true;
            Singleton<AlbezaController>.Instance.DisableInput();
            // Coins are taken before the revive attempt; if no free spawn point is found, Revive
            // ends the round anyway.
            UserData.AddCoins(-reviveByCoinsAmount);

            CloseRevivePopup(() => {
                Singleton<AlbezaController>.Instance.EnableInput();
                Revive();
            });
        }

        public void OnReviveNoThanksClicked()
        {
            isWindowReviveClicked = true;
            Singleton<AlbezaController>.Instance.DisableInput();
            CloseRevivePopup(() => {
                Singleton<AlbezaController>.Instance.EnableInput();
                // Skips the second sound and the delay; EndGame(true) then goes straight to the
                // results.
                bypassEndSoundAndDelay = true;
                EndGame(true);
            });
        }

        public void Revive()
        {
            // Copies the level's spawn points and takes the first one whose sphere holds no
            // collider on the Player layer. Only a zero count matters, so the buffer size does not
            // limit the check.
            List<LevelController.PlayerSpawnerPosition> allSpawnerPosition = new List<LevelController.PlayerSpawnerPosition>(SceneSingleton<LevelController>.Instance.playersSpawnerPosition);
            Collider[] allColliders = new Collider[totalPlayers];
            int playerLayerMask = LayerMask.GetMask("Player");

            for (int i = 0; i < allSpawnerPosition.Count; i++)
            {
                var sp = allSpawnerPosition[i];
                var hit = Physics.OverlapSphereNonAlloc(sp.center, sp.radius, allColliders, playerLayerMask);
                if (hit == 0)
                {
                    player.Revive(sp.center);
                    // Clearing gameStopped turns the timer and kill end checks back on.
                    gameStopped = false;
                    break;
                }
            }

            // With no free point, the round ends and the revive is bypassed.
            if (gameStopped)
            {
                EndGame(true);
            }
        }

        /// <summary>
        /// bypassRevive set to true skips the popup. The time-out passes false, and the kill check
        /// passes whether the human won.
        /// </summary>
        void EndGame(bool bypassRevive)
        {
            if (!gameStarted)
            {
                return;
            }

            if (gameEnded)
            {
                return;
            }

            // Does nothing before the first UpdateRank has filled the sorted list or before the
            // human player is set.
            if (allPlayersSortByScore.Count <= 0)
            {
                return;
            }

            if (player == null)
            {
                return;
            }

            // Popup path: plays the lose sound, holds the round with gameStopped and uses up the
            // single revive. gameEnded stays false, so the round timer keeps running under the
            // popup.
            if (isRevivable && !bypassRevive && reviveEnabled)
            {
                Singleton<AudioManager>.Instance.Play(sfxLose);
                gameStopped = true;
                isRevivable = false;
                float duration = 5.0f;
                float startDuration = duration;
                // The ad option is shown only when a rewarded ad is ready.
                panelReviveWatchAds.gameObject.SetActive(Singleton<AlbezaController>.Instance.IsRewardedAdAvailable);
                panelRevive.DOScale(1.0f, 0.25f).SetEase(Ease.OutBack).SetDelay(endDelay);
                canvasGroupPanelRevive.DOFade(1.0f, 0.25f).SetDelay(endDelay).OnComplete(() => {
                    // After the popup opens, a 5 s linear tween drains the circle from 1 to 0; for
                    // example, 2 s left fills 0.4. If it reaches zero without a click, it takes
                    // the no-thanks path.
                    DOTween.To(() => duration, x => duration = x, 0f, duration).OnUpdate(() => {
                        iconReviveCircle.fillAmount = duration / startDuration;
                    }).OnComplete(() => {
                        if (!isWindowReviveClicked)
                        {
                            OnReviveNoThanksClicked();
                        }
                    }).SetEase(Ease.Linear);
                });
            }
            else
            {
                // Result path: mission and event counters are updated first.
                SceneSingleton<MissionManager>.Instance.PlayGame();
                if (Singleton<HolidayEventController>.Instance != null && Singleton<HolidayEventController>.Instance.IsActive)
                {
                    Singleton<HolidayEventController>.Instance.MissionPlayGame(SceneSingleton<GameController>.Instance.CurrentPlayer.HighestFollowerCount);
                    Singleton<HolidayEventController>.Instance.MissionPlayGameDifferentSkin(SceneSingleton<GameController>.Instance.CurrentPlayerSkinId);
                    Singleton<HolidayEventController>.Instance.MissionPlayGameDifferentCircle(SceneSingleton<GameController>.Instance.CurrentPlayerColorId);
                }

                // playerRank is the 1-based place of the first non-bot in the sorted list; first
                // place counts as a win for the missions.
                int playerRank = 0;
                Player[] allPlayersSort = allPlayersSortByScore.ToArray();

                for (var i = 0; i < allPlayersSort.Length; i++)
                {
                    if (!allPlayersSort[i].IsBot)
                    {
                        playerRank = i + 1;
                        if (i == 0)
                        {
                            SceneSingleton<MissionManager>.Instance.PlayerRankFirst();
                            if (Singleton<HolidayEventController>.Instance != null && Singleton<HolidayEventController>.Instance.IsActive)
                            {
                                Singleton<HolidayEventController>.Instance.MissionWin(gameTimer);
                            }
                        }
                        else
                        {
                            if (Singleton<HolidayEventController>.Instance != null && Singleton<HolidayEventController>.Instance.IsActive)
                            {
                                Singleton<HolidayEventController>.Instance.MissionLose();
                            }
                        }
                        break;
                    }
                }

                // Reward by 0-based place: 1st gets 20 xp and 20 coins, 2nd 10 and 10, 3rd 5 and
                // 5, 4th and 5th 2 and 3, and later places 1 and 2. The starting values 1 and 2
                // also stand if no non-bot is found.
                int experienceGain = 1;
                int coinGain = 2;
                for (int i = 0; i < allPlayersSort.Length; i++)
                {
                    if (!allPlayersSort[i].IsBot)
                    {
                        switch (i)
                        {
                            case 0:
                                experienceGain = 20;
                                coinGain = 20;
                                break;
                            case 1:
                                experienceGain = 10;
                                coinGain = 10;
                                break;
                            case 2:
                                experienceGain = 5;
                                coinGain = 5;
                                break;
                            case 3:
                                experienceGain = 2;
                                coinGain = 3;
                                break;
                            case 4:
                                experienceGain = 2;
                                coinGain = 3;
                                break;
                            case 5:
                                experienceGain = 1;
                                coinGain = 2;
                                break;
                            case 6:
                                experienceGain = 1;
                                coinGain = 2;
                                break;
                            case 7:
                                experienceGain = 1;
                                coinGain = 2;
                                break;
                            default:
                                experienceGain = 1;
                                coinGain = 2;
                                break;
                        }
                        break;
                    }
                }

                // Start time in ticks read from user_buff_start. 6,000,000,000 ticks of 100 ns is
                // 600 s; within that span both gains rise by a quarter using integer division, so
                // 20 becomes 25, 10 becomes 12 and 2 stays 2. An expired start is reset to 0.
                long timeBuffer = SecurePrefs.GetLong("user_buff_start");

                if (timeBuffer > 0)
                {
                    if (System.DateTime.UtcNow.Ticks - timeBuffer < 6000000000L)
                    {
                        experienceGain += experienceGain / 4;
                        coinGain += coinGain / 4;
                    }
                    else
                    {
                        SecurePrefs.SetLong("user_buff_start", 0);
                    }
                }

                // Win rule: with time left, the human wins by still being alive, that is, as the
                // last survivor. At time-out, the human wins by leading the sorted list, with ties
                // decided by list order.
                bool isPlayerWin = false;
                if (gameTimer > 0.0f)
                {
                    if (player.gameObject.activeSelf)
                    {
                        isPlayerWin = true;
                    }
                }
                else
                {
                    if (allPlayersSortByScore[0] == player)
                    {
                        isPlayerWin = true;
                    }
                }

                if (isPlayerWin)
                {
                    // A win adds one to win_streak and zeroes lose_streak; a loss does the
                    // reverse.
                    SecurePrefs.AddInt("win_streak", 1);
                    SecurePrefs.SetInt("lose_streak", 0);
                }
                else
                {
                    SecurePrefs.AddInt("lose_streak", 1);
                    SecurePrefs.SetInt("win_streak", 0);
                }

                if(SecurePrefs.GetLong("user_best_classic_score") < player.FollowersCount)
                    SecurePrefs.SetLong("user_best_classic_score", player.FollowersCount);


                // Win rate is wins over plays: acc_classic counts wins, and the value AddInt
                // returns for classic_play is the divisor. For example, 3 wins over 4 plays stores
                // 0.75, which GetWinRate reads.
                int totalPlayCount = SecurePrefs.AddInt("classic_play", 1);
                
                int totalAccScoreCount = SecurePrefs.GetInt("acc_classic");
                int totalAccScore = isPlayerWin ? ++totalAccScoreCount : totalAccScoreCount;
                SecurePrefs.SetInt("acc_classic", totalAccScore);

                float totalWr = (float) totalAccScore / totalPlayCount;

                SecurePrefs.SetFloat("wr_classic_play", totalWr);
                
                if (isPlayerWin)
                    SecurePrefs.AddInt("user_total_win", 1);

                // Players freeze and gameEnded is set before the event fires, so the per-frame end
                // checks stop and any later EndGame returns early.
                DisableAllPlayerFunctionality();
                gameEnded = true;

                if (OnGameEndedEvent != null)
                {
                    OnGameEndedEvent.Invoke(playerRank);
                }



                // The coin gain is added to the stored tk_coin value.
                SecurePrefs.AddLong("tk_coin", coinGain);

                float delay = 0.0f;
                if (!bypassEndSoundAndDelay)
                {
                    Singleton<AudioManager>.Instance.Play(isPlayerWin ? sfxWin : sfxLose);
                    delay = endDelay;
                }

                // Result type: a death before time-out shows the kill count; surviving with time
                // left, or reaching time-out, shows the follower count.
                ResultClassicController.ResultType resultType;

                if (gameTimer > 0.0f)
                {
                    if (player.gameObject.activeSelf)
                    {
                        resultType = ResultClassicController.ResultType.FollowerCount;
                    }
                    else
                    {
                        resultType = ResultClassicController.ResultType.KillCount;
                    }
                }
                else
                {
                    resultType = ResultClassicController.ResultType.FollowerCount;
                }

                // When a chest is pending, the chest scene runs first after the delay, and the
                // result screen follows with no extra delay.
                if (SceneSingleton<GameController>.Instance.ShouldShowChest)
                {
                    ShowChestScreen(isPlayerWin, experienceGain, coinGain, delay, new System.Action(() =>
                    {
                        ShowResultScreen(isPlayerWin, experienceGain, coinGain, 0.0f, shouldShowRewardedAds, resultType);
                    }));
                }
                else
                {
                    ShowResultScreen(isPlayerWin, experienceGain, coinGain, delay, shouldShowRewardedAds, resultType);
                }

                Singleton<Tracker>.Instance.Log("player.endGame",
                    Tracker.PayloadBasic(),
                    AppController.PayloadEndGame(coinGain, playerRank, player.killCount));

                // Whole seconds played; for example, 120 - 37.4 = 82.6 gives 82. The timer keeps
                // running under the revive popup, so popup time is included.
                var playTimeGame = Mathf.FloorToInt(totalGameTimer - gameTimer);

                if (isPlayerWin)
                {
                    Singleton<Tracker>.Instance.Log("player.battleWin", 
                    
                        Tracker.PayloadBasic(), 
                        AppController.PayloadBattle(isPlayerWin), 
                        AppController.PayloadPlaytimeGame(playTimeGame));
                }
                else
                {
                    Singleton<Tracker>.Instance.Log("player.battleLose", 
                        Tracker.PayloadBasic(), 
                        AppController.PayloadBattle(isPlayerWin), 
                        AppController.PayloadPlaytimeGame(playTimeGame));
                }
            }
        }

        void ShowChestScreen(bool isPlayerWin, int experienceGain, int coinGain, float delay, System.Action callback)
        {
            StartCoroutine(ShowChestScreenCoroutine(isPlayerWin, experienceGain, coinGain, delay, callback));
        }

        IEnumerator ShowChestScreenCoroutine(bool isPlayerWin, int experienceGain, int coinGain, float delay, System.Action callback)
        {
            // Loads the chest scene additively after the delay, then polls each frame until its
            // controller exists, because an additive LoadScene finishes on a later frame.
            yield return Wait.For(delay);
            SceneManager.LoadScene("Chest", LoadSceneMode.Additive);

            while (SceneSingleton<ChestController>.Instance == null)
            {
                yield return null;
            }

            SceneSingleton<ChestController>.Instance.InitializeAndShow(() => {
                if (callback != null)
                {
                    callback.Invoke();
                }
            });
        }

        /* =================== Persistence ========================= */

        public override float GetWinRate()
        {
            // Reads the ratio that EndGame stores.
            return SecurePrefs.GetFloat("wr_classic_play");
        }

        void ShowResultScreen(bool isPlayerWin, int experienceGain, int coinGain, float delay, bool shouldShowRewarded, ResultClassicController.ResultType resultType)
        {
            StartCoroutine(ShowResultScreenCoroutine(isPlayerWin, experienceGain, coinGain, delay, shouldShowRewarded, resultType));
        }

        IEnumerator ShowResultScreenCoroutine(bool isPlayerWin, int experienceGain, int coinGain, float delay, bool shouldShowRewarded, ResultClassicController.ResultType resultType)
        {
            // Passes the score-sorted list, so the results use the order from the last UpdateRank.
            yield return Wait.For(delay);
            SceneSingleton<MainController>.Instance.DimBackgroundMusic(false);
            SceneSingleton<ResultClassicController>.Instance.InitializeUserInterface(experienceGain, coinGain, allPlayersSortByScore, allInstantiatedObject, shouldShowRewarded, resultType);
            SceneSingleton<ResultClassicController>.Instance.ShowUserInterface();
        }

        void LoadResultScreen()
        {
            StartCoroutine(LoadResultScreenCoroutine());
        }

        IEnumerator LoadResultScreenCoroutine()
        {
            // Runs from InitializeGame. The argument-free InitializeUserInterface call runs once
            // the controller exists, and the full call with round data comes later from
            // ShowResultScreenCoroutine.
            SceneManager.LoadScene("ResultClassic", LoadSceneMode.Additive);

            while (SceneSingleton<ResultClassicController>.Instance == null)
            {
                yield return null;
            }

            SceneSingleton<ResultClassicController>.Instance.InitializeUserInterface();
        }
    }
}
