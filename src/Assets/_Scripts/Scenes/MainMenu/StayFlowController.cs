/*
 * Runs one timed match in which players compete by follower count. The overrides configure the
 * shared flow: random point of view, spawning with followers, and separate rather than circular
 * spawns. InitializeGame must run first, because it allocates the lists and resets the UI. After
 * spawning, InitializeAfterPlayerSpawned hooks player events, plays the intro and counts down the
 * warm-up, then sets gameStarted and enables players. From then on, Update and LateUpdate tick the
 * timer, rankings, arrows and end checks. EndGame sets gameEnded, stores rewards and stats, and
 * loads the result scene.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using Five;
using Albeza;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;

namespace Follower
{
    public class StayFlowController : GameFlowController
    {
        [Header("GAME DATA")]
        public int totalFollowersCount = 1000;
        /// <summary>
        /// Configured player count. It sizes the lists and gives the end-of-game threshold of
        /// totalPlayers - 1 inactive players.
        /// </summary>
        public int totalPlayers = 8;
        /// <summary>
        /// Counts down to zero during the match, so after the start it holds the time left, not the
        /// configured length.
        /// </summary>
        public float gameTimer = 120;
        /// <summary>
        /// Counted down by the warm-up coroutine, so it reaches zero or below and is not reset
        /// here.
        /// </summary>
        public float warmUpTimer = 3;

        [Header("WARMUP UI COMPONENTS")]
        public TextMeshProUGUI textWarmUpTimer;
        public RectTransform panelWarmUp;
        public CanvasGroup canvasGroupWarmUp;
        
        [Header("ENDTIMER UI COMPONENTS")]
        public TextMeshProUGUI textEndTimer;
        public RectTransform panelEndTimer;
        public CanvasGroup canvasGroupEnd;
        
        [Header("TUTORIAL UI COMPONENTS")]
        public RectTransform panelTutorial;
        public RectTransform iconArrow;
        public RectTransform iconHand;
        public CanvasGroup canvasGroupTutorial;
        public CanvasGroup canvasGroupArrow;
        public CanvasGroup canvasGroupHand;

        [Header("TIMER UI COMPONENTS")]
        public TextMeshProUGUI textGameTimer;
        public TextMeshProUGUI textKillCount;

        [Header("LEVEL UP & DOWN UI COMPONENTS")]
        public RectTransform iconSizeUp;
        public CanvasGroup canvasGroupSizeUp;
        public RectTransform iconSizeDown;
        public CanvasGroup canvasGroupSizeDown;

        [Header("RANK UI COMPONENTS")]
        public RankUI[] topRanks;
        public RankUI playerRank;

        [Header("NAVIGATION UI COMPONENTS")]
        public GameObject navigationPrefab;
        public Transform panelPlayerNavigation;
        
        /// <summary>
        /// Time-left thresholds checked in order by UpdateEndTimer, which needs at least one entry.
        /// Each non-final entry shows a short popup. The last entry starts a countdown that stays
        /// on screen.
        /// </summary>
        public float[] showTimeLeftAt;
        public float showTimeDuration = 1f;
        
        [Header("Kill Announcement")]
        public AudioClip audioClipKill;
        public GameObject killAnnouncementPanel;
        public UnityEngine.UI.Image killAnnouncementBackground;
        public TextMeshProUGUI[] killAnnouncementTextTitles;
        public TextMeshProUGUI killAnnouncementTextValue;
        /// <summary>
        /// Indexed by the kill count minus one in AnnounceKill, so count 1 uses the first entry.
        /// </summary>
        public string[] killAnnouncements;

        private Player player;
        
        /// <summary>
        /// Replaced in InitializeAfterPlayerSpawnedCoroutine by the caller's list. The empty list
        /// from InitializeGame keeps per-frame checks from failing before then.
        /// </summary>
        private List<Player> allPlayers;
        /// <summary>
        /// Rebuilt each LateUpdate by UpdateRank as a copy of allPlayers sorted by follower count,
        /// highest first. EndGame and the result screen read it.
        /// </summary>
        private List<Player> allPlayersSortByScore;
        /// <summary>
        /// One arrow per bot, in spawn order. allNavigationUI[i - 1] is treated as the arrow for
        /// allPlayers[i], which needs the non-bot player at index 0 and bots after it.
        /// </summary>
        private List<NavigationUI> allNavigationUI;
        private List<GameObject> allInstantiatedObject;
        /// <summary>
        /// Position in showTimeLeftAt of the next threshold to trigger. It stops advancing at the
        /// last index.
        /// </summary>
        private int showTimeLeftIndex;
        private bool gameStarted;
        private bool gameEnded;
        /// <summary>
        /// Set once the tutorial fade-out starts, so it runs only once.
        /// </summary>
        private bool isPanelTutorialFadingOut;
        /// <summary>
        /// Set once the end-timer panel fade-out is queued, so it is queued only once.
        /// </summary>
        private bool isPanelEndTimerFadingOut;
        /// <summary>
        /// Accumulates frame time so the warm-up digit pulses once per second. Subtracting 1 rather
        /// than zeroing keeps the leftover fraction.
        /// </summary>
        private float warmUpTimerAnimationCounter;
        private float endTimerAnimationCounter;
        /// <summary>
        /// Starting match length copied in InitializeGame. EndGame subtracts the time left from it
        /// to get the seconds played.
        /// </summary>
        private float totalGameTimer;

        /// <summary>
        /// The kill-announcement sequence now running. AnnounceKill completes it before building a
        /// new one, so overlapping kills do not leave half-finished tweens.
        /// </summary>
        private Sequence sequence;
        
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
            return true;
        }

        public override bool SpawnInCircle()
        {
            return false;
        }

        public override int TotalPlayers()
        {
            return totalPlayers;
        }

        public override int TotalFollowers()
        {
            return totalFollowersCount;
        }

        /// <summary>
        /// Allocates the lists with capacity for the configured players; the arrows get one fewer
        /// slot because the non-bot player has none. Sets the timer and warm-up text to their
        /// starting values and zeroes the scale and alpha of the intro elements so the intro tweens
        /// grow them from nothing. Records the match length.
        /// </summary>
        public override void InitializeGame()
        {
            base.InitializeGame();
            allPlayers = new List<Player>(totalPlayers);
            allPlayersSortByScore = new List<Player>(totalPlayers);
            allNavigationUI = new List<NavigationUI>(totalPlayers - 1);

            panelEndTimer.gameObject.SetActive(false);

            textGameTimer.text = ToTimer((long)Mathf.Ceil(gameTimer));
            textWarmUpTimer.text = Extensions.Format(warmUpTimer);
            panelWarmUp.localScale = Vector3.zero;
            canvasGroupWarmUp.alpha = 0;
            panelTutorial.localScale = Vector3.zero;
            canvasGroupTutorial.alpha = 0;
            iconArrow.localScale = Vector3.zero;
            canvasGroupArrow.alpha = 0;
            iconHand.localScale = Vector3.zero;
            canvasGroupHand.alpha = 0;

            totalGameTimer = gameTimer;
        }

        public override void InitializeAfterPlayerSpawned(Player player, List<Player> allPlayers)
        {
            StartCoroutine(InitializeAfterPlayerSpawnedCoroutine(player, allPlayers));
        }

        private IEnumerator InitializeAfterPlayerSpawnedCoroutine(Player player, List<Player> allPlayers)
        {
            // Takes the spawn list as the shared player list. Every later index lookup, including
            // the arrow mapping, depends on its order.
            this.allPlayers = allPlayers;
            this.player = player;
            for (int i = 0; i < allPlayers.Count; i++)
            {
                Player _player = allPlayers[i];
                // Only bots get an off-screen arrow. The arrow is parented to the navigation panel
                // and reset to unit scale, then reported through OnInstantiatedGameObjectEvent.
                if (_player.IsBot)
                {
                    GameObject navGO = Instantiate(navigationPrefab);
                    NavigationUI nav = navGO.GetComponent<NavigationUI>();
                    if (nav != null)
                    {
                        nav.transform.SetParent(panelPlayerNavigation);
                        nav.transform.localScale = Vector3.one;
                        nav.Init(_player.PlayerName, _player.radiusColor);
                        allNavigationUI.Add(nav);
                        
                        if (OnInstantiatedGameObjectEvent != null)
                        {
                            OnInstantiatedGameObjectEvent.Invoke(nav.gameObject);
                        }
                    }
                }

                // Size-up and size-down popups react only to non-bot players' level changes. Every
                // player's kill event hides that player's arrow through RemoveNavigation.
                if (!_player.IsBot)
                {
                    _player.OnLevelUp.AddListener(ShowSizeUp);
                    _player.OnLevelDown.AddListener(ShowSizeDown);
                }

                _player.OnKilled.AddListener(RemoveNavigation);
            }

            // Fills the top-rank rows in spawn order before any sorting. When there are fewer
            // players than rows, the row at index allPlayers.Count is hidden and the loop stops.
            // UpdateRank later refreshes only rows that are active.
            for (int i = 0; i < topRanks.Length; i++)
            {
                RankUI _rankUI = topRanks[i];
                _rankUI.gameObject.SetActive(false);

                if (i >= allPlayers.Count)
                {
                    break;
                }
                
                _rankUI.gameObject.SetActive(true);
                _rankUI.Set(i + 1, allPlayers[i].FollowersCount, allPlayers[i].PlayerName, allPlayers[i].IsBot, allPlayers[i].RankColor);
            }

            #region Tutorial & Warmup Animation
            // Warm-up panel pops in. The variable is then reused for the tutorial sequence, and
            // the first sequence keeps playing because DOTween sequences start on their own.
            Sequence introSequence = DOTween.Sequence();
            introSequence.Insert(0f, panelWarmUp.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack));
            introSequence.Insert(0f, canvasGroupWarmUp.DOFade(1, 0.1f));
            
            introSequence = DOTween.Sequence();
            // Tutorial panel, arrow and hand start 0.05 s apart, so they pop in one after another.
            introSequence.Insert(0.05f, panelTutorial.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack));
            introSequence.Insert(0.05f, canvasGroupTutorial.DOFade(1, 0.1f));
            introSequence.Insert(0.1f, iconArrow.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack));
            introSequence.Insert(0.1f, canvasGroupArrow.DOFade(1, 0.1f));
            introSequence.Insert(0.15f, iconHand.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack));
            introSequence.Insert(0.15f, canvasGroupHand.DOFade(1, 0.1f));
            #endregion
            
            // Runs once per frame until the warm-up ends. The display uses the ceiling: with 3 s
            // it shows 3, then 2 below 2.0, then 1 below 1.0, then the fixed "0" after the loop.
            while (warmUpTimer > 0)
            {
                textWarmUpTimer.text = Extensions.Format(Mathf.CeilToInt(warmUpTimer));

                warmUpTimer -= Time.deltaTime;
                warmUpTimerAnimationCounter += Time.deltaTime;
                // Once per elapsed second the digit squashes to 1.2×0.8, stretches to 0.8×1.2,
                // then returns to 1, each step taking 0.05 s.
                if (warmUpTimerAnimationCounter >= 1)
                {
                    warmUpTimerAnimationCounter -= 1;
                    textWarmUpTimer.transform.DOScale(new Vector3(1.2f, 0.8f), 0.05f).OnComplete(() => {
                        textWarmUpTimer.transform.DOScale(new Vector3(0.8f, 1.2f), 0.05f).OnComplete(() => {
                            textWarmUpTimer.transform.DOScale(1, 0.05f);
                        });
                    });
                }
                yield return null;
            }
            textWarmUpTimer.text = "0";
            
            introSequence = DOTween.Sequence();
            introSequence.Insert(0f, panelWarmUp.transform.DOScale(0, 0.3f).SetEase(Ease.InBack));
            introSequence.Insert(0f, canvasGroupWarmUp.DOFade(0, 0.1f));
            
            // From here the per-frame timer, rank, arrow and end checks start running. Players are
            // enabled only after the start event has been raised.
            gameStarted = true;

            if (OnGameStartedEvent != null)
            {
                OnGameStartedEvent.Invoke();
            }
            
            for (int i = 0; i < allPlayers.Count; i++)
            {
                allPlayers[i].EnableAllFunctionality();
            }
        }

        public override void SetAllInstantiatedObject(List<GameObject> allInstantiatedObject)
        {
            this.allInstantiatedObject = allInstantiatedObject;
        }

        /// <summary>
        /// Per-frame order: tutorial dismissal, timer countdown (which can call EndGame), end-timer
        /// popups, and then disabling players if the game has ended.
        /// </summary>
        private void Update()
        {
            UpdateTutorialState();
            UpdateGameTimer();
            UpdateEndTimer();
            UpdateAllPlayersFunctionality();
        }

        /// <summary>
        /// Ranking runs first so that UpdateRankMesh reads this frame's order. UpdateKillToEndGame
        /// runs even before the start, but it does nothing while allPlayers is empty.
        /// </summary>
        private void LateUpdate()
        {
            UpdateRank();
            UpdateRankMesh();
            UpdatePlayerIndicator();
            UpdateKillCount();
            UpdateKillToEndGame();
            
            if (!gameStarted)
            {
                return;
            }
            // Scales each other player's name text and background by the ratio of the tracked
            // player's body scale to theirs. For example, tracked body 2 with text 1, and another
            // body 4, gives text 0.5, so text times body is 2 for both.
            for (int i = 0; i < allPlayers.Count; i++)
            {
                if (allPlayers[i] != player)
                {
                    float nameScale = player.textName.transform.localScale.x * (player.transform.localScale.x / allPlayers[i].transform.localScale.x);
                    float backgroundScale = player.backgroundName.transform.localScale.x * (player.transform.localScale.x / allPlayers[i].transform.localScale.x);
                    allPlayers[i].textName.transform.localScale = nameScale * Vector3.one;
                    allPlayers[i].backgroundName.transform.localScale = backgroundScale * Vector3.one;
                }
            }
        }
        
        
        /// <summary>
        /// Ends the match when the tracked player's object is inactive, or when exactly
        /// totalPlayers - 1 players are inactive (7 of 8 by default). The inactive count is
        /// compared with the configured count, not with the list size. gameEnded stops repeat calls
        /// once EndGame succeeds.
        /// </summary>
        private void UpdateKillToEndGame()
        {
            if (gameEnded)
            {
                return;
            }
            if (allPlayers.Count <= 0)
            {
                return;
            }
            bool endGame = false;
            if (!player.gameObject.activeSelf)
            {
                endGame = true;
            }

            int deadPlayerCount = 0;
            for (int i = 0; i < allPlayers.Count; i++)
            {
                if (!allPlayers[i].gameObject.activeSelf)
                {
                    deadPlayerCount++;
                }
            }

            if (deadPlayerCount == totalPlayers - 1)
            {
                endGame = true;
            }
            
            if (endGame)
            {
                EndGame();
            }
        }

        private void UpdateKillCount()
        {
            if (player == null)
            {
                return;
            }

            // Rewritten every frame from the tracked player's kill count.
            textKillCount.text = "ELIMINATIONS : " + Extensions.Format(player.killCount);
        }

        /// <summary>
        /// The first held left mouse button after the start shrinks and fades the tutorial panel.
        /// The flag keeps this from being queued again.
        /// </summary>
        private void UpdateTutorialState()
        {
            if (!isPanelTutorialFadingOut)
            {
                if (Input.GetMouseButton(0) && gameStarted)
                {
                    isPanelTutorialFadingOut = true;
                    Sequence tutorialSequence = DOTween.Sequence();
                    tutorialSequence.Insert(0f, panelTutorial.transform.DOScale(0, 0.3f).SetEase(Ease.InBack));
                    tutorialSequence.Insert(0f, canvasGroupTutorial.DOFade(0, 0.1f));
                }
            }
        }

        /// <summary>
        /// Counts down only between the start and the end, and clamps at zero. EndGame is called
        /// every frame while the timer is at zero until gameEnded is set, so a call that bails out
        /// early is retried.
        /// </summary>
        private void UpdateGameTimer()
        {
            if (!gameStarted)
            {
                return;
            }
            if (gameEnded)
            {
                return;
            }

            gameTimer = Mathf.Max(0f, gameTimer - Time.deltaTime);
            textGameTimer.text = ToTimer((long)Mathf.Ceil(gameTimer));

            if (gameTimer <= 0f)
            {
                EndGame();
            }
        }

        private void UpdateEndTimer()
        {
            if (!gameStarted)
            {
                return;
            }
            // Thresholds fire in array order, so they should be listed from highest to lowest. For
            // example, with {30, 10}: at 30 s, index 0 is not final, so the index moves to 1 and a
            // "30s" popup shows. At 10 s, index 1 is final and stays final, so the lower branch
            // runs every frame after that.
            if (gameTimer <= showTimeLeftAt[showTimeLeftIndex])
            {
                bool isFinalAnimation = false;
                if (showTimeLeftIndex == showTimeLeftAt.Length - 1)
                {
                    isFinalAnimation = true;
                }
                
                // The index never passes the last entry, so the final-countdown branch keeps
                // running each frame once reached.
                if (showTimeLeftIndex + 1 < showTimeLeftAt.Length)
                {
                    showTimeLeftIndex++;
                }

                if (!isFinalAnimation)
                {
                    // A popup is skipped if the panel is still active from an earlier one, but the
                    // index has already advanced, so that threshold is not shown later.
                    if (!panelEndTimer.gameObject.activeSelf)
                    {
                        panelEndTimer.gameObject.SetActive(true);
                        textEndTimer.text = Extensions.Format(Mathf.CeilToInt(gameTimer)) + "s";
                        panelEndTimer.localScale = Vector3.zero;
                        canvasGroupEnd.alpha = 0f;
                        
                        // Pops in over 0.3 s, holds for showTimeDuration, then scales out and
                        // fades. OnComplete deactivates the panel so that the next threshold can
                        // show it again.
                        Sequence endSequence = DOTween.Sequence();
                        endSequence.Insert(0f, panelEndTimer.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack));
                        endSequence.Insert(0f, canvasGroupEnd.DOFade(1, 0.1f));
                        endSequence.AppendInterval(showTimeDuration);
                        endSequence.Append(panelEndTimer.transform.DOScale(0, 0.3f).SetEase(Ease.InBack));
                        endSequence.Append(canvasGroupEnd.DOFade(0, 0.1f));
                        endSequence.OnComplete(() => {
                            panelEndTimer.gameObject.SetActive(false);
                        });
                    }
                }
                else
                {
                    // The final countdown only pops the panel in. It is not deactivated here, so
                    // the activeSelf check stops the pop-in from restarting each frame.
                    if (!panelEndTimer.gameObject.activeSelf)
                    {
                        panelEndTimer.gameObject.SetActive(true);
                        panelEndTimer.localScale = Vector3.zero;
                        canvasGroupEnd.alpha = 0f;
                        
                        Sequence finalSequence = DOTween.Sequence();
                        finalSequence.Insert(0f, panelEndTimer.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack));
                        finalSequence.Insert(0f, canvasGroupEnd.DOFade(1, 0.1f));
                    }

                    textEndTimer.text = Extensions.Format(Mathf.CeilToInt(gameTimer)) + "s";

                    // Pulses the countdown text once per second, with the same squash-and-stretch
                    // as the warm-up digit.
                    endTimerAnimationCounter += Time.deltaTime;
                    if (endTimerAnimationCounter >= 1f)
                    {
                        endTimerAnimationCounter -= 1;
                        textEndTimer.transform.DOScale(new Vector3(1.2f, 0.8f), 0.05f).OnComplete(() => {
                            textEndTimer.transform.DOScale(new Vector3(0.8f, 1.2f), 0.05f).OnComplete(() => {
                                textEndTimer.transform.DOScale(1, 0.05f);
                            });
                        });
                    }
                }
            }

            // At zero time the panel scales out and fades after a 1 s delay, queued only once
            // through the flag.
            if (gameTimer <= 0 && !isPanelEndTimerFadingOut)
            {
                isPanelEndTimerFadingOut = true;
                Sequence fadeOutSequence = DOTween.Sequence();
                fadeOutSequence.Insert(1f, panelEndTimer.transform.DOScale(0, 0.3f).SetEase(Ease.InBack));
                fadeOutSequence.Insert(1f, canvasGroupEnd.DOFade(0, 0.1f));
            }
        }

        /// <summary>
        /// Copies all players and bubble-sorts them by follower count, highest first. The strict
        /// &lt; comparison leaves tied players in their current order. Fills every active top-rank
        /// row from this order. If no non-bot player is in those rows, the separate player row
        /// shows the tracked player's 1-based position. For example, fifth place with three rows
        /// shows rank 5.
        /// </summary>
        private void UpdateRank()
        {
            if (!gameStarted)
            {
                return;
            }
            allPlayersSortByScore.Clear();
            for (int i = 0; i < allPlayers.Count; i++)
            {
                allPlayersSortByScore.Add(allPlayers[i]);
            }

            Player temp = null;
            // Repeats the full adjacent-swap pass once per player, so that with n players it runs
            // n passes of n - 1 comparisons.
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
            
            bool isPlayerInTopRank = false;
            for (int i = 0; i < topRanks.Length; i++)
            {
                RankUI _rankUI = topRanks[i];
                if (_rankUI.gameObject.activeSelf)
                {
                    // The rows activated at initialization are never more than the players, so
                    // index i stays within the sorted list.
                    _rankUI.Set(i + 1, allPlayersSortByScore[i].FollowersCount, allPlayersSortByScore[i].PlayerName, allPlayersSortByScore[i].IsBot, allPlayersSortByScore[i].RankColor);

                    if (!allPlayersSortByScore[i].IsBot)
                    {
                        isPlayerInTopRank = true;
                    }
                }
            }

            // IndexOf finds the tracked player by reference in the sorted copy. Show and Hide are
            // called only when the row's visibility has to change.
            if (!isPlayerInTopRank)
            {
                int playerIndex = allPlayersSortByScore.IndexOf(player);
                playerRank.Set(playerIndex + 1, player.FollowersCount, player.PlayerName, player.IsBot, player.RankColor);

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

        /// <summary>
        /// Marks players relative to the tracked player's level. The top-ranked player gets a
        /// trophy only when its level is above 0; at level 0 it falls through to the skull check.
        /// Anyone else of higher level than the tracked player gets a skull. Equal or lower levels,
        /// the tracked player included, have both marks hidden.
        /// </summary>
        private void UpdateRankMesh()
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

            int playerLevel = player.CurrentLevel;
            for (int i = 0; i < allPlayersSortByScore.Count; i++)
            {
                var rankPlayer = allPlayersSortByScore[i];
                if (i == 0 && rankPlayer.CurrentLevel > 0)
                {
                    rankPlayer.ShowTrophy();
                    continue;
                }
            
                if (rankPlayer.CurrentLevel > playerLevel)
                {
                    rankPlayer.ShowSkull();
                }
                else
                {
                    rankPlayer.HideSkull();
                    rankPlayer.HideTrophy();
                }
            }
        }

        /// <summary>
        /// Places an arrow at the screen edge for each active bot that is not on screen, and hides
        /// the arrow when the bot is visible. Indexing by i - 1 relies on the spawn order described
        /// for allNavigationUI.
        /// </summary>
        private void UpdatePlayerIndicator()
        {
            if (!gameStarted)
            {
                return;
            }
            for (int i = 0; i < allPlayers.Count; i++)
            {
                Player _player = allPlayers[i];
                if (_player == null)
                {
                    continue;
                }
                if (!_player.gameObject.activeSelf)
                {
                    continue;
                }
                if (_player != player)
                {
                    NavigationUI _navigationUI = allNavigationUI[i-1];

                    if (!_player.IsOnScreen)
                    {
                        Vector3 screenPos = SceneSingleton<CameraController>.Instance.MainCamera.WorldToViewportPoint(_player.transform.position);
                        // For a point behind the camera (z <= 0), the whole viewport vector is
                        // negated so the arrow points toward the mirrored side.
                        if (screenPos.z <= 0) { screenPos *= -1; }
                        
                        // Centers the viewport point to -1..1, then divides by 2.5 times its
                        // larger component so the dominant axis lands at ±0.4, then shifts back.
                        // For example, viewport (1.5, 0.75) becomes (2, 0.5), divided by 5 gives
                        // (0.4, 0.1), then (0.9, 0.6): a point on a rectangle at 10 % inset from
                        // the edges.
                        Vector2 screenPosRevised = new Vector2(screenPos.x - 0.5f, screenPos.y - 0.5f) * 2;
                        float max = Mathf.Max(Mathf.Abs(screenPosRevised.x),Mathf.Abs(screenPosRevised.y));
                        screenPosRevised = screenPosRevised / (max * 2.5f) + new Vector2(0.5f, 0.5f);
                        _navigationUI.transform.position = SceneSingleton<CameraController>.Instance.MainCamera.ViewportToScreenPoint(screenPosRevised);
                        
                        // Only the z angle of a look rotation toward the viewport point is
                        // applied, turning the arrow in the screen plane.
                        Quaternion rotate = Quaternion.LookRotation(screenPos, Vector3.forward);
                        _navigationUI.transform.rotation = Quaternion.Euler(_navigationUI.transform.rotation.x, _navigationUI.transform.rotation.y, rotate.eulerAngles.z);
                        _navigationUI.gameObject.SetActive(true);
                    }
                    else
                    {
                        _navigationUI.gameObject.SetActive(false);
                    }
                }
            }
        }
        
        /// <summary>
        /// Once the game has ended, disables every player's functionality each frame, which keeps
        /// them disabled for as long as this component updates.
        /// </summary>
        private void UpdateAllPlayersFunctionality()
        {
            if (!gameStarted)
            {
                return;
            }

            if (!gameEnded)
            {
                return;
            }
            
            for (int i = 0; i < allPlayers.Count; i++)
            {
                allPlayers[i].DisableAllFunctionality();
            }
        }

        /// <summary>
        /// Triggered by the non-bot player's level-up. It resets and activates the icon, which pops
        /// in over 0.5 s. At 1.1 s it grows to 1.5 and fades out over 0.25 s. AppendInterval
        /// stretches the sequence to 2.5 s. The icon stays active at zero alpha.
        /// </summary>
        private void ShowSizeUp()
        {
            iconSizeUp.transform.localScale = Vector3.zero;
            canvasGroupSizeUp.alpha = 0f;
            iconSizeUp.gameObject.SetActive(true);
            Sequence sizeSequence = DOTween.Sequence();
            sizeSequence.Insert(0f, iconSizeUp.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack));
            sizeSequence.Insert(0f, canvasGroupSizeUp.DOFade(1f, 0.25f));
            sizeSequence.AppendInterval(2f);
            sizeSequence.Insert(1.1f, iconSizeUp.DOScale(1.5f, 0.5f));
            sizeSequence.Insert(1.1f, canvasGroupSizeUp.DOFade(0f, 0.25f));
        }

        /// <summary>
        /// Same timeline as ShowSizeUp, applied to the size-down icon on level-down.
        /// </summary>
        private void ShowSizeDown()
        {
            iconSizeDown.transform.localScale = Vector3.zero;
            canvasGroupSizeDown.alpha = 0f;
            iconSizeDown.gameObject.SetActive(true);
            Sequence sizeSequence = DOTween.Sequence();
            sizeSequence.Insert(0f, iconSizeDown.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack));
            sizeSequence.Insert(0f, canvasGroupSizeDown.DOFade(1f, 0.25f));
            sizeSequence.AppendInterval(2f);
            sizeSequence.Insert(1.1f, iconSizeDown.DOScale(1.5f, 0.5f));
            sizeSequence.Insert(1.1f, canvasGroupSizeDown.DOFade(0f, 0.25f));
        }

        /// <summary>
        /// Listener on every player's kill event. The tracked player has no arrow, so it is
        /// skipped. A bot at list index k hides arrow k - 1; a player not found in the list is
        /// ignored.
        /// </summary>
        void RemoveNavigation(Player killedPlayer)
        {
            if (allPlayers.Count <= 0)
            {
                return;
            }

            if (killedPlayer == player)
            {
                return;
            }

            int killedPlayerIndex = allPlayers.IndexOf(killedPlayer);
            if (killedPlayerIndex != -1)
            {
                allNavigationUI[killedPlayerIndex-1].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The count is 1-based: 0 or a value above killAnnouncements.Length is out of range.
        /// Before building the timeline, it plays the kill sound, clears the background and value
        /// text, and zeroes the title scales.
        /// </summary>
        public void AnnounceKill(int count, string killedPlayerName)
        {
            float animationDuration = 0.25f;
            
            Singleton<AudioManager>.Instance.Play(audioClipKill);
            Utility.SetToTransparent(killAnnouncementBackground);
            foreach (var killAnnouncementTextTitle in killAnnouncementTextTitles)
            {
                Utility.SetToZeroScale(killAnnouncementTextTitle.rectTransform);
                killAnnouncementTextTitle.text = killAnnouncements[count - 1];
            }

            Utility.SetToTransparent(killAnnouncementTextValue);
            killAnnouncementTextValue.text = "You eliminated " + killedPlayerName;

            // Timeline with 0.25 s steps: background fades in from 0 to 0.25 s. Titles overshoot
            // to 1.2 from 0.25 to 0.375, then settle to 1 while the value fades in from 0.375.
            // After a 2 s hold, titles and value hide at 2.5 and the background fades out from
            // 2.625, finishing at 2.875 s.
            float totalSequenceDelay = 0f;
            if (sequence != null)
            {
                // Completing jumps the previous announcement to its end state before it is
                // replaced.
                sequence.Complete();
            }
            sequence = DOTween.Sequence();

            sequence.Insert(totalSequenceDelay, Utility.Show(killAnnouncementBackground.gameObject, killAnnouncementBackground.DOFade(1f, animationDuration)));
            totalSequenceDelay += animationDuration;
            foreach (var killAnnouncementTextTitle in killAnnouncementTextTitles)
            {
                sequence.Insert(totalSequenceDelay, Utility.Show(killAnnouncementTextTitle.gameObject, killAnnouncementTextTitle.rectTransform.DOScale(1.2f, animationDuration / 2)));
            }
            totalSequenceDelay += animationDuration / 2;
            foreach (var killAnnouncementTextTitle in killAnnouncementTextTitles)
            {
                sequence.Insert(totalSequenceDelay, Utility.Show(killAnnouncementTextTitle.gameObject, killAnnouncementTextTitle.rectTransform.DOScale(1f, animationDuration / 2)));
            }
            sequence.Insert(totalSequenceDelay, Utility.Show(killAnnouncementTextValue.gameObject, killAnnouncementTextValue.DOFade(1f, animationDuration)));
            totalSequenceDelay += animationDuration / 2;
            totalSequenceDelay += 2f;
            foreach (var killAnnouncementTextTitle in killAnnouncementTextTitles)
            {
                sequence.Insert(totalSequenceDelay, Utility.Hide(killAnnouncementTextTitle.gameObject, killAnnouncementTextTitle.rectTransform.DOScale(0f, animationDuration / 2)));
            }
            sequence.Insert(totalSequenceDelay, Utility.Hide(killAnnouncementTextValue.gameObject, killAnnouncementTextValue.DOFade(0f, animationDuration / 2)));
            totalSequenceDelay += animationDuration / 2;
            sequence.Insert(totalSequenceDelay, Utility.Hide(killAnnouncementBackground.gameObject, killAnnouncementBackground.DOFade(0f, animationDuration)));
            totalSequenceDelay += animationDuration;
        }

        /// <summary>
        /// Starts a delayed hide of the kill announcement that runs apart from AnnounceKill's
        /// stored sequence.
        /// </summary>
        public void HideKillAnnouncement()
        {
            StartCoroutine(HideKillAnnouncementCoroutine());
        }

        /// <summary>
        /// Waits 2 s, then runs the same hide steps as the tail of AnnounceKill: titles and value
        /// over 0.125 s, then the background over 0.25 s from 0.125 s. The sequence is local, so
        /// AnnounceKill's Complete call does not affect it.
        /// </summary>
        public IEnumerator HideKillAnnouncementCoroutine()
        {
            float animationDuration = 0.25f;
            float totalSequenceDelay = 0f;
            yield return new WaitForSeconds(2f);

            var sequence = DOTween.Sequence();

            foreach (var killAnnouncementTextTitle in killAnnouncementTextTitles)
            {
                sequence.Insert(totalSequenceDelay, Utility.Hide(killAnnouncementTextTitle.gameObject, killAnnouncementTextTitle.rectTransform.DOScale(0f, animationDuration / 2)));
            }
            sequence.Insert(totalSequenceDelay, Utility.Hide(killAnnouncementTextValue.gameObject, killAnnouncementTextValue.DOFade(0f, animationDuration / 2)));
            totalSequenceDelay += animationDuration / 2;
            sequence.Insert(totalSequenceDelay, Utility.Hide(killAnnouncementBackground.gameObject, killAnnouncementBackground.DOFade(0f, animationDuration)));
            totalSequenceDelay += animationDuration;
        }

        /// <summary>
        /// Returns without ending if ranking has not produced a sorted list yet or there is no
        /// tracked player. The per-frame callers try again on the next frame.
        /// </summary>
        private void EndGame()
        {
            if (allPlayersSortByScore.Count <= 0)
            {
                return;
            }
            if (player == null)
            {
                return;
            }

            // Rank is the 1-based position of the first non-bot player in the sorted order, and
            // stays 0 if none is found. First place also reports to the mission manager.
            int playerRank = 0;
            Player[] playersSorted = allPlayersSortByScore.ToArray();
            for (var i = 0; i < playersSorted.Length; i++)
            {
                if (!playersSorted[i].IsBot)
                {
                    playerRank = i + 1;
                    if (i == 0)
                    {
                        SceneSingleton<MissionManager>.Instance.PlayerRankFirst();
                    }
                    break;
                }
            }
            
            #region add reward
            // Rewards by the non-bot player's 0-based position. Second place (i = 1) gives 10
            // experience and 10 coins. Positions 5 and below, or no non-bot player at all, keep 1
            // experience and 2 coins.
            int experience = 1;
            int coins = 2;
            for (int i = 0; i < playersSorted.Length; i++)
            {
                if (!playersSorted[i].IsBot)
                {
                    switch (i)
                    {
                        case 0:
                            experience = 20;
                            coins = 20;
                            break;
                        case 1:
                            experience = 10;
                            coins = 10;
                            break;
                        case 2:
                            experience = 5;
                            coins = 5;
                            break;
                        case 3:
                            experience = 2;
                            coins = 3;
                            break;
                        case 4:
                            experience = 2;
                            coins = 3;
                            break;
                        case 5:
                            experience = 1;
                            coins = 2;
                            break;
                        case 6:
                            experience = 1;
                            coins = 2;
                            break;
                        case 7:
                            experience = 1;
                            coins = 2;
                            break;
                        default:
                            experience = 1;
                            coins = 2;
                            break;
                    }
                    break;
                }
            }

            #endregion
            
            #region add progress classic
            // With time left, the match ended through eliminations, so a win means the tracked
            // player is still active. When time ran out, a win means being first by follower
            // count.
            bool isPlayerWin = false;
            if (gameTimer > 0)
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

            // A win adds to the win streak and resets the loss streak, and a loss does the
            // reverse.
            if (isPlayerWin)
            {
                SecurePrefs.AddInt("win_streak", 1);
                SecurePrefs.SetInt("lose_streak", 0);
            }
            else
            {
                SecurePrefs.AddInt("lose_streak", 1);
                SecurePrefs.SetInt("win_streak", 0);
            }
            
            if (SecurePrefs.GetLong("user_best_classic_score") < player.FollowersCount)
            {
                SecurePrefs.SetLong("user_best_classic_score", player.FollowersCount);
            }

            // The win rate is stored wins over AddInt's returned play count. For example, if
            // AddInt returns 10 and 3 wins were stored, a win stores 4 and a rate of 0.4.
            int totalPlay = SecurePrefs.AddInt("classic_play", 1);
            int wins = SecurePrefs.GetInt("acc_classic");
            int newWins = isPlayerWin ? wins + 1 : wins;
            SecurePrefs.SetInt("acc_classic", newWins);
            float winRate = (float)newWins / totalPlay;
            SecurePrefs.SetFloat("wr_classic_play", winRate);
            #endregion
            
            // Set before the event, the reward and the result screen, so timer, end-check and
            // kill-check callers stop calling EndGame from this point.
            gameEnded = true;

            if (OnGameEndedEvent != null)
            {
                OnGameEndedEvent.Invoke(playerRank);
            }
            
            SecurePrefs.AddLong("tk_coin", coins);
            
            #region result screen
            ShowResultScreen(isPlayerWin, experience, coins);

            #endregion

            #region Analytics v2

            Singleton<Tracker>.Instance.Log("player.endGame", new[] { Tracker.PayloadBasic(), AppController.PayloadEndGame(coins, playerRank, player.killCount) });

            // Whole seconds played. For example, a 120 s match ending with 37.6 s left gives 82.
            int timePlayed = Mathf.FloorToInt(totalGameTimer - gameTimer);
            if (isPlayerWin)
            {
                Singleton<Tracker>.Instance.Log("player.battleWin", new[] { Tracker.PayloadBasic(), AppController.PayloadBattle(isPlayerWin), AppController.PayloadPlaytimeGame(timePlayed) });
            }
            else
            {
                Singleton<Tracker>.Instance.Log("player.battleLose", new[] { Tracker.PayloadBasic(), AppController.PayloadBattle(isPlayerWin), AppController.PayloadPlaytimeGame(timePlayed) });
            }

            #endregion
        }

        /// <summary>
        /// Reads the rate stored by EndGame.
        /// </summary>
        public override float GetWinRate()
        {
            return SecurePrefs.GetFloat("wr_classic_play");
        }
        
        #region Result Screen
        void ShowResultScreen(bool isPlayerWin, int experience, int coins)
        {
            StartCoroutine(ShowResultScreenCoroutine(isPlayerWin, experience, coins));
        }
        
        /// <summary>
        /// Dims the music, then loads the result scene on top of this one. It polls every frame
        /// until the scene's controller singleton exists, then hands it the rewards, the sorted
        /// players and the objects registered through SetAllInstantiatedObject before showing it.
        /// </summary>
        IEnumerator ShowResultScreenCoroutine(bool isPlayerWin, int experience, int coins)
        {
            SceneSingleton<MainController>.Instance.DimBackgroundMusic(false);

            SceneManager.LoadScene("ResultClassic", LoadSceneMode.Additive);
            while (SceneSingleton<ResultClassicController>.Instance == null)
            {
                yield return null;    
            }
            SceneSingleton<ResultClassicController>.Instance.InitializeUserInterface();
            SceneSingleton<ResultClassicController>.Instance.InitializeUserInterface(experience, coins, allPlayersSortByScore, allInstantiatedObject, false, ResultClassicController.ResultType.FollowerCount);
            SceneSingleton<ResultClassicController>.Instance.ShowUserInterface();
        }
        #endregion
    }
}
