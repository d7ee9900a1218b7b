/*
 * Runs one solo round from warm-up to reward payout. InitializeGame reads remote settings and the
 * saved best score, resets the HUD and preloads the result scene. Once a player is spawned, a
 * coroutine plays a warm-up countdown, then sets gameStarted and enables the player. From then on
 * Update drives the round timer, the end-time popups, live progress and the end checks. The round
 * ends when time runs out or the follower goal is reached. EndGame then saves stats, grants coins,
 * raises OnGameEndedEvent and shows either the chest scene followed by the result screen, or the
 * result screen directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Five;
using Albeza;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Follower
{
    public class SoloFlowController : GameFlowController
    {

        /// <summary>
        /// Follower count that ends the round early in UpdateRateToEndGame. Unlike totalPlayers and
        /// gameTimer, it is not overwritten from remote settings.
        /// </summary>
        [Header("GAME DATA")] public int totalFollowersCount = 1000;

        public int totalPlayers = 1;

        public float gameTimer = 120f;

        public float warmUpTimer = 3f;

        public float showTimeDuration = 1f;

        /// <summary>
        /// Seconds to wait after the round ends before the chest or result screen appears.
        /// </summary>
        private float endDelay = 1f;

        [Header("SFX COMPONENTS")] public AudioClip sfxWin;

        [Header("WARMUP UI COMPONENTS")] public TextMeshProUGUI textWarmUpTimer;

        public RectTransform panelWarmUp;

        public CanvasGroup canvasGroupWarmUp;

        [Header("ENDTIMER UI COMPONENTS")] public TextMeshProUGUI textEndTimer;

        public RectTransform panelEndTimer;

        public CanvasGroup canvasGroupEnd;

        [Header("TUTORIAL UI COMPONENTS")] public RectTransform panelTutorial;

        public RectTransform iconArrow;

        public RectTransform iconHand;

        public CanvasGroup canvasGroupTutorial;

        public CanvasGroup canvasGroupArrow;

        public CanvasGroup canvasGroupHand;

        [Header("TIMER UI COMPONENTS")] public TextMeshProUGUI textGameTimer;

        [Header("PROGRESS UI COMPONENTS")] public TextMeshProUGUI textProgress;

        public TextMeshProUGUI textBestProgress;

        public Slider slider;

        [Header("LEVEL UP & DOWN UI COMPONENTS")] public RectTransform iconSizeUp;

        public CanvasGroup canvasGroupSizeUp;

        public RectTransform iconSizeDown;

        public CanvasGroup canvasGroupSizeDown;

        /// <summary>
        /// Remaining-time thresholds in seconds, read in index order. For example, {30, 10} gives a
        /// brief popup at 30s, then a persistent ticking countdown from 10s. UpdateEndTimer reads
        /// element 0 as soon as the round starts, so it needs at least one entry.
        /// </summary>
        public float[] showTimeLeftAt;

        Player player;

        List<GameObject> allInstantiatedObject;

        /// <summary>
        /// Index into showTimeLeftAt of the next threshold to watch. It only advances and stops at
        /// the last index.
        /// </summary>
        int showTimeLeftIndex = 0;

        bool gameStarted = false;
        bool gameEnded = false;
        bool isPanelTutorialFadingOut = false;
        bool isPanelEndTimerFadingOut = false;

        float warmUpTimerAnimationCounter = 0f;
        float endTimerAnimationCounter = 0f;

        /// <summary>
        /// Follower thresholds parsed from remote settings, in ascending order, that split rewards
        /// into tiers. The last entry is also the 100% mark for GetProgress.
        /// </summary>
        int[] expCoin;
        /// <summary>
        /// Starts as the saved best and is raised live in UpdateProgress. It is written back to
        /// storage only in EndGame.
        /// </summary>
        int bestScore;
        float totalGameTimer;
        int followerCountForHighestReward;

        public override bool IsRandomizePOV()
        {
            return true;
        }

        public override bool StartsWithFollower()
        {
            return false;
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

        public override bool IsSpeedConstant()
        {
            return true;
        }

        /// <summary>
        /// Follower count as a fraction of the top reward threshold. For example, 150 followers
        /// against a last threshold of 300 gives 0.5. It can exceed 1 when the player passes that
        /// threshold.
        /// </summary>
        public float GetProgress
        {
            get
            {
                return (float) player.FollowersCount /
                       followerCountForHighestReward;
            }
        }

        public override void InitializeGame()
        {
            base.InitializeGame();

            // Starts loading the result scene now, so it is already initialised by the time
            // EndGame needs it.
            LoadResultScreen();

            panelEndTimer.gameObject.SetActive(false);

            // Remote values override the inspector values for player count and round length. The
            // displayed timer is rounded up, so 119.2 shows as 120 seconds.
            totalPlayers = RemoteVars.Get<int>("total_player_solo", "total_player");
            gameTimer = RemoteVars.Get<float>("game_time_solo", "time");
            textGameTimer.text = ToTimer((long) Mathf.Ceil(gameTimer));
            bestScore = SecurePrefs.GetInt("user_best_solo_score_follower");
            textWarmUpTimer.text = warmUpTimer.Format();
            textProgress.text = "0";
            textBestProgress.text = "BEST : " + bestScore.Format();
            slider.value = 0f;
            panelWarmUp.localScale = Vector3.zero;
            canvasGroupWarmUp.alpha = 0f;
            panelTutorial.localScale = Vector3.zero;
            canvasGroupTutorial.alpha = 0f;
            iconArrow.localScale = Vector3.zero;
            canvasGroupArrow.alpha = 0f;
            iconHand.localScale = Vector3.zero;
            canvasGroupHand.alpha = 0f;
            totalGameTimer = gameTimer;

            string soloReward = RemoteVars.Get<string>("solo_reward", "exp_coin");
            // The remote value is a comma-separated list of integers. Each piece goes through
            // int.Parse, so any non-numeric entry throws here.
            expCoin = soloReward.Split(',').Select(int.Parse).ToArray();

            // The last threshold becomes the denominator of GetProgress, so the slider fills when
            // the top reward tier is reached.
            followerCountForHighestReward = expCoin[Mathf.Max(0, expCoin.Length - 1)];
        }

        public override void InitializeAfterPlayerSpawned(Player player, List<Player> allPlayers)
        {
            // Runs as a coroutine so the warm-up countdown can span many frames without blocking.
            StartCoroutine(InitializeAfterPlayerSpawnedCoroutine(player, allPlayers));
        }

        private IEnumerator InitializeAfterPlayerSpawnedCoroutine(Player player, List<Player> allPlayers)
        {
            this.player = player;
            // Level changes on the player trigger the size-up and size-down popups for the rest of
            // the round.
            player.OnLevelUp.AddListener(ShowSizeUp);
            player.OnLevelDown.AddListener(ShowSizeDown);

            // The warm-up and tutorial sequences start playing as soon as they are built.
            // Reassigning s does not stop the earlier one. The tutorial parts start 0.05s apart so
            // they pop in one after another.
            Sequence s = DOTween.Sequence();
            s.Insert(0f, panelWarmUp.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack));
            s.Insert(0f, canvasGroupWarmUp.DOFade(1f, 0.1f));

            s = DOTween.Sequence();
            s.Insert(0.05f, panelTutorial.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack));
            s.Insert(0.05f, canvasGroupTutorial.DOFade(1f, 0.1f));
            s.Insert(0.10f, iconArrow.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack));
            s.Insert(0.10f, canvasGroupArrow.DOFade(1f, 0.1f));
            s.Insert(0.15f, iconHand.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack));
            s.Insert(0.15f, canvasGroupHand.DOFade(1f, 0.1f));

            // Counts down once per frame. The label shows the rounded-up value, so 2.4 seconds
            // left displays as 3.
            while (warmUpTimer > 0f)
            {
                textWarmUpTimer.text = Mathf.CeilToInt(warmUpTimer).Format();
                warmUpTimer -= Time.deltaTime;

                // A separate accumulator gives the label a squash-and-stretch bounce roughly once
                // per elapsed second. Subtracting 1 instead of zeroing keeps leftover time, so the
                // bounces do not drift.
                warmUpTimerAnimationCounter += Time.deltaTime;
                if (warmUpTimerAnimationCounter >= 1f)
                {
                    warmUpTimerAnimationCounter -= 1f;
                    textWarmUpTimer.transform.DOScale(new Vector3(1.2f, 0.8f), 0.05f)
                        .OnComplete(() =>
                        {
                            textWarmUpTimer.transform.DOScale(new Vector3(0.8f, 1.2f), 0.05f).OnComplete(() =>
                            {
                                textWarmUpTimer.transform.DOScale(Vector3.one, 0.05f);
                            });
                        });
                }

                yield return null;
            }

            // The loop exits with warmUpTimer at or below zero, which can be negative, so the
            // label is set to 0 explicitly.
            textWarmUpTimer.text = "0";

            s = DOTween.Sequence();
            s.Insert(0f, panelWarmUp.transform.DOScale(0f, 0.3f).SetEase(Ease.InBack));
            s.Insert(0f, canvasGroupWarmUp.DOFade(0f, 0.1f));

            // gameStarted gates the round timer, end-timer popups and tutorial dismissal. It is
            // set before listeners are told the game started and before player input is enabled.
            gameStarted = true;
            if (OnGameStartedEvent != null)
            {
                OnGameStartedEvent.Invoke();
            }
            player.EnableAllFunctionality();
        }

        public override void SetAllInstantiatedObject(List<GameObject> allInstantiatedObject)
        {
            this.allInstantiatedObject = allInstantiatedObject;
        }

        /// <summary>
        /// The order matters within a frame. The timer may call EndGame first, and the later steps
        /// then see gameEnded and skip their own work. That includes a second EndGame from the
        /// follower check in the same frame.
        /// </summary>
        void Update()
        {
            UpdateTutorialState();
            UpdateGameTimer();
            UpdateEndTimer();
            UpdateAllPlayersFunctionality();
            UpdateProgress();
            UpdateRateToEndGame();
        }

        void UpdateProgress()
        {
            if (gameEnded)
            {
                return;
            }

            if (player == null)
            {
                return;
            }

            textProgress.text = player.FollowersCount.Format();
            slider.value = GetProgress;

            // Uses >=, so the best label keeps refreshing while the player is tied with the best.
            if (player.FollowersCount >= bestScore)
            {
                bestScore = player.FollowersCount;
                textBestProgress.text = "BEST : " + bestScore.Format();
            }
        }

        void UpdateTutorialState()
        {
            // The first held mouse button after the warm-up hides the tutorial panel. The flag
            // ensures that happens only once.
            if (!isPanelTutorialFadingOut && Input.GetMouseButton(0) && gameStarted)
            {
                isPanelTutorialFadingOut = true;

                Sequence s = DOTween.Sequence();
                s.Insert(0f, panelTutorial.transform.DOScale(0f, 0.3f).SetEase(Ease.InBack));
                s.Insert(0f, canvasGroupTutorial.DOFade(0f, 0.1f));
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

            // Clamped at zero so the displayed time never goes negative and the end check below
            // fires exactly when it reaches 0.
            gameTimer = Mathf.Max(0f, gameTimer - Time.deltaTime);
            textGameTimer.text = ToTimer((long) Mathf.Ceil(gameTimer));

            if (gameTimer <= 0f)
            {
                EndGame();
            }
        }

        void UpdateRateToEndGame()
        {
            if (gameEnded)
            {
                return;
            }

            if (player == null)
            {
                return;
            }

            if (player.FollowersCount >= totalFollowersCount)
            {
                EndGame();
            }
        }

        /// <summary>
        /// Timer popups. Reaching a non-last threshold shows a one-off popup that hides itself
        /// after showTimeDuration. That popup is skipped if the panel is still visible from a
        /// previous one, but the index still advances. Once the last threshold is reached, the
        /// index stays there, so this branch runs every frame and keeps a live countdown with a
        /// once-per-second bounce.
        /// </summary>
        void UpdateEndTimer()
        {
            if (!gameStarted)
            {
                return;
            }

            if (gameTimer <= showTimeLeftAt[showTimeLeftIndex])
            {
                bool isLastTimer = false;
                // Checked before the index advances, because at the last index it can no longer
                // advance.
                if (showTimeLeftIndex == showTimeLeftAt.Length - 1)
                {
                    isLastTimer = true;
                }
                
                if (showTimeLeftIndex + 1 < showTimeLeftAt.Length)
                {
                    showTimeLeftIndex += 1;
                }

                if (!isLastTimer)
                {
                    if (!panelEndTimer.gameObject.activeSelf)
                    {
                        panelEndTimer.gameObject.SetActive(true);
                        textEndTimer.text = Mathf.CeilToInt(gameTimer).Format() + "s";
                        panelEndTimer.localScale = Vector3.zero;
                        canvasGroupEnd.alpha = 0f;
                        
                        Sequence s = DOTween.Sequence();
                        s.Insert(0f, panelEndTimer.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack));
                        s.Insert(0f, canvasGroupEnd.DOFade(1f, 0.1f));
                        s.AppendInterval(showTimeDuration);
                        s.Append(panelEndTimer.transform.DOScale(0f, 0.3f).SetEase(Ease.InBack));
                        s.Append(canvasGroupEnd.DOFade(0f, 0.1f));
                        s.OnComplete(() =>
                        {
                            panelEndTimer.gameObject.SetActive(false);
                        });
                    }
                }
                else
                {
                    // Only opens the panel if it is hidden. The countdown text below is still
                    // updated every frame.
                    if (!panelEndTimer.gameObject.activeSelf)
                    {
                        panelEndTimer.gameObject.SetActive(true);
                        panelEndTimer.localScale = Vector3.zero;
                        canvasGroupEnd.alpha = 0f;
                        
                        Sequence s = DOTween.Sequence();
                        s.Insert(0f, panelEndTimer.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack));
                        s.Insert(0f, canvasGroupEnd.DOFade(1f, 0.1f));
                    }

                    textEndTimer.text = Mathf.CeilToInt(gameTimer).Format() + "s";
                    
                    endTimerAnimationCounter += Time.deltaTime;
                    if (endTimerAnimationCounter >= 1f)
                    {
                        endTimerAnimationCounter -= 1f;
                        textEndTimer.transform.DOScale(new Vector3(1.2f, 0.8f), 0.05f)
                            .OnComplete(() =>
                            {
                                textEndTimer.transform.DOScale(new Vector3(0.8f, 1.2f), 0.05f).OnComplete(() =>
                                {
                                    textEndTimer.transform.DOScale(Vector3.one, 0.05f);
                                });
                            });
                    }
                }
            }
            
            // When time reaches zero, the panel closes after a one-second delay. The flag keeps
            // this from being queued again on later frames.
            if (gameTimer <= 0f && !isPanelEndTimerFadingOut)
            {
                isPanelEndTimerFadingOut = true;

                Sequence s = DOTween.Sequence();
                s.Insert(1f, panelEndTimer.transform.DOScale(0f, 0.3f).SetEase(Ease.InBack));
                s.Insert(1f, canvasGroupEnd.DOFade(0f, 0.1f));
            }
        }

        /// <summary>
        /// Once the round has ended, player controls are disabled again every frame.
        /// </summary>
        void UpdateAllPlayersFunctionality()
        {
            if (!gameStarted)
            {
                return;
            }

            if (!gameEnded)
            {
                return;
            }

            player.DisableAllFunctionality();
        }

        /// <summary>
        /// Pops the size-up icon in, fades it out while growing to 1.5x from 1.1s, and pads the
        /// sequence to 2.5s with the interval. The icon's GameObject stays active afterwards at
        /// zero alpha.
        /// </summary>
        void ShowSizeUp()
        {
            iconSizeUp.transform.localScale = Vector3.zero;
            canvasGroupSizeUp.alpha = 0f;
            iconSizeUp.gameObject.SetActive(true);

            Sequence s = DOTween.Sequence();
            s.Insert(0f, iconSizeUp.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack));
            s.Insert(0f, canvasGroupSizeUp.DOFade(1f, 0.25f));
            s.AppendInterval(2f);
            s.Insert(1.10f, iconSizeUp.transform.DOScale(1.5f, 0.5f));
            s.Insert(1.10f, canvasGroupSizeUp.DOFade(0f, 0.25f));
        }

        /// <summary>
        /// Same timing as ShowSizeUp, applied to the size-down icon.
        /// </summary>
        void ShowSizeDown()
        {
            iconSizeDown.transform.localScale = Vector3.zero;
            canvasGroupSizeDown.alpha = 0f;
            iconSizeDown.gameObject.SetActive(true);

            Sequence s = DOTween.Sequence();
            s.Insert(0f, iconSizeDown.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack));
            s.Insert(0f, canvasGroupSizeDown.DOFade(1f, 0.25f));
            s.AppendInterval(2f);
            s.Insert(1.10f, iconSizeDown.transform.DOScale(1.5f, 0.5f));
            s.Insert(1.10f, canvasGroupSizeDown.DOFade(0f, 0.25f));
        }

        /// <summary>
        /// Reached from either the timer or the follower-goal check. It does nothing if no player
        /// has been assigned yet.
        /// </summary>
        void EndGame()
        {
            if (player == null)
            {
                return;
            }

            SceneSingleton<MissionManager>.Instance.PlayGame();

            if (Singleton<HolidayEventController>.Instance != null)
            {
                if (Singleton<HolidayEventController>.Instance.IsActive)
                {
                    Singleton<HolidayEventController>.Instance.MissionPlayGame(SceneSingleton<GameController>
                        .Instance
                        .CurrentPlayer.HighestFollowerCount);
                    Singleton<HolidayEventController>.Instance.MissionPlayGameDifferentSkin(SceneSingleton<GameController>
                        .Instance
                        .CurrentPlayerSkinId);
                    Singleton<HolidayEventController>.Instance.MissionPlayGameDifferentCircle(SceneSingleton<GameController>
                        .Instance
                        .CurrentPlayerColorId);
                }
            }

            // The best score is persisted only if it beats the stored value.
            if (SecurePrefs.GetInt("user_best_solo_score_follower") < bestScore)
            {
                SecurePrefs.SetInt("user_best_solo_score_follower", bestScore);
            }

            // Reward tier by follower count. The tier checks index the first three thresholds, so
            // the remote list is expected to hold at least three. For example, with thresholds
            // 50,150,300 and 100 followers, the player gets 5 experience and 5 coins. At 300 or
            // more, the player gets 20 each.
            int experienceGain = 2;
            int coinGain = 2;
            if (player.FollowersCount < expCoin[0])
            {
                experienceGain = 2;
                coinGain = 2;
            }
            else if (player.FollowersCount >= expCoin[0] && player.FollowersCount < expCoin[1])
            {
                experienceGain = 5;
                coinGain = 5;
            }
            else if (player.FollowersCount >= expCoin[1] && player.FollowersCount < expCoin[2])
            {
                experienceGain = 10;
                coinGain = 10;
            }
            else if (player.FollowersCount >= expCoin[2])
            {
                experienceGain = 20;
                coinGain = 20;
            }
            
            // A stored UTC tick timestamp for a buff. Within ten minutes of it, gains rise by a
            // quarter using integer division, so 10 becomes 12 but 2 stays 2. An expired buff is
            // reset to zero.
            long userBuffStart = SecurePrefs.GetLong("user_buff_start");
            if (userBuffStart > 0)
            {
                if (DateTime.UtcNow.Ticks - userBuffStart < TimeSpan.TicksPerMinute * 10)
                {
                    experienceGain += experienceGain / 4;
                    coinGain += coinGain / 4;
                }
                else
                {
                    SecurePrefs.SetLong("user_buff_start", 0);
                }
            }

            // Tracks a running average of progress as the win rate. For example, an accumulated
            // 1.5 plus 0.5 this round over 4 plays gives 0.5. GetWinRate reads that average back.
            int playCount = SecurePrefs.AddInt("solo_play", 1);
            
            float accResult = SecurePrefs.GetFloat("acc_solo");
            float newAccResult = accResult + GetProgress;
            SecurePrefs.SetFloat("acc_solo", newAccResult);
            float gameWinrate = newAccResult / playCount;
            SecurePrefs.SetFloat("wr_solo_play", gameWinrate);

            SecurePrefs.AddLong("tk_coin", coinGain);

            // Set only after stats and coins are saved, so nothing that checks gameEnded reacts
            // earlier in this call.
            gameEnded = true;
            if (OnGameEndedEvent != null)
            {
                OnGameEndedEvent.Invoke(1);
            }

            Singleton<AudioManager>.Instance.Play(sfxWin);

            if (SceneSingleton<GameController>.Instance.ShouldShowChest)
            {
                ShowChestScreen(experienceGain, coinGain, endDelay);
            }
            else
            {
                ShowResultScreen(GetProgress, experienceGain, coinGain, endDelay, expCoin);
            }
            
            Singleton<Tracker>.Instance.Log("player.endGame",
                Tracker.PayloadBasic(),
                AppController.PayloadEndGame(coinGain, 1, player.killCount));
        }

        void ShowChestScreen(int experienceGain, int coinGain, float delay)
        {
            StartCoroutine(ShowChestScreenCoroutine(experienceGain, coinGain, delay));
        }

        /// <summary>
        /// Waits the end delay, loads the chest scene on top, and polls each frame until its
        /// controller exists. Its completion callback opens the result screen with no further
        /// delay, since the delay was already spent here.
        /// </summary>
        IEnumerator ShowChestScreenCoroutine(int experienceGain, int coinGain, float delay)
        {
            yield return Wait.For(delay);

            SceneManager.LoadScene("Chest", LoadSceneMode.Additive);

            while (SceneSingleton<ChestController>.Instance == null)
            {
                yield return null;
            }

            SceneSingleton<ChestController>.Instance.InitializeAndShow(() =>
            {
                ShowResultScreen(GetProgress, experienceGain, coinGain, 0f, expCoin);
            });
        }

        public override float GetWinRate()
        {
            return SecurePrefs.GetFloat("wr_solo_play");
        }
        
        void ShowResultScreen(float progress, int experienceGain, int coinGain, float delay, int[] expCoin)
        {
            StartCoroutine(ShowResultScreenCoroutine(progress, experienceGain, coinGain, delay, expCoin));
        }

        IEnumerator ShowResultScreenCoroutine(float progress, int experienceGain, int coinGain, float delay,
            int[] expCoin)
        {
            yield return Wait.For(delay);

            SceneSingleton<MainController>.Instance.DimBackgroundMusic(false);

            // Uses the controller preloaded in LoadResultScreen and passes the thresholds so the
            // result screen can show the reward tiers.
            SceneSingleton<ResultSoloController>.Instance.InitializeUserInterface(player.FollowersCount, progress, experienceGain,
                coinGain, expCoin);
            SceneSingleton<ResultSoloController>.Instance.ShowUserInterface(allInstantiatedObject);
        }
        
        void LoadResultScreen()
        {
            StartCoroutine(LoadResultScreenCoroutine());
        }

        /// <summary>
        /// Loads the result scene additively and waits for its controller to register before
        /// resetting its UI with the parameterless initialiser.
        /// </summary>
        IEnumerator LoadResultScreenCoroutine()
        {
            SceneManager.LoadScene("ResultSolo", LoadSceneMode.Additive);

            while (SceneSingleton<ResultSoloController>.Instance == null)
            {
                yield return null;
            }

            SceneSingleton<ResultSoloController>.Instance.InitializeUserInterface();
        }
    }
}
