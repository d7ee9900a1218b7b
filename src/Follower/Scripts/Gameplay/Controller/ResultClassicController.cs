using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Five;
using Albeza;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Follower
{
    #region DO NOT EDIT! (but may if you want to)
    public class ResultClassicController : Five.SceneSingleton<ResultClassicController>
    {
        [System.Serializable]

        public class UserInterface : BaseUserInterfacePanel
        {
            [System.Serializable]

            public class Item
            {
                public RectTransform itself;
                public TextMeshProUGUI numberValue;

                public void Initialize(int value)
                {
                    numberValue.text = value.Format();
                }
            }

            [System.Serializable]

            public class Reward
            {
                public RectTransform itself;
                public TextMeshProUGUI textAmount;

                public void Initialize(int amount)
                {
                    textAmount.text = "+" + amount.Format();
                }
            }

            [System.Serializable]

            public class TypeOne
            {
                public RectTransform itself;
                public RectTransform status;
                public GameObject statusWin;
                public GameObject particleWin;
                public GameObject statusLose;
                public TextMeshProUGUI statusLoseBy;
                public Item itemRank;
                public Item itemKill;
                public Reward rewardCoins;
                public Reward rewardExperience;
                [HideInInspector]
                public Vector3 originalScaleStatus;
                [HideInInspector]
                public Vector3 originalScaleItemRank;
                [HideInInspector]
                public Vector3 originalScaleItemKill;
                [HideInInspector]
                public Vector3 originalScaleRewardCoins;
                [HideInInspector]
                public Vector3 originalScaleRewardExperience;
                protected bool initialized;
                [HideInInspector]
                public bool isWinning;
                [HideInInspector]
                public int rank;
                [HideInInspector]
                public int killCount;
                [HideInInspector]
                public string killedBy;

                public void Initialize()
                {
                    if (initialized)
                        return;

                    particleWin.SetActive(false);

                    originalScaleStatus = this.status.SetToZeroScale();
                    originalScaleItemRank = this.itemRank.itself.SetToZeroScale();
                    originalScaleItemKill = this.itemKill.itself.SetToZeroScale();
                    originalScaleRewardCoins = this.rewardCoins.itself.SetToZeroScale();
                    originalScaleRewardExperience = this.rewardExperience.itself.SetToZeroScale();

                    initialized = true;
                }

                public void Initialize(
                    int experienceGain,
                    int coinGain,
                    bool isWinning,
                    int rank,
                    int killCount,
                    string killedBy
                )
                {
                    this.isWinning = isWinning;
                    this.rank = rank;
                    this.killCount = killCount;
                    this.killedBy = killedBy;

                    if (rank == 1)
                        Win();
                    else
                        Lose(killedBy);

                    itemRank.numberValue.text = rank.Format();
                    itemKill.numberValue.text = killCount.Format();
                    rewardCoins.Initialize(coinGain);
                    rewardExperience.Initialize(experienceGain);
                }

                public void Win()
                {
                    statusWin.SetActive(true);
                    statusLose.SetActive(false);
                }

                public void Lose(string killedBy)
                {
                    statusWin.SetActive(false);
                    statusLose.SetActive(true);

                    if (killedBy != string.Empty)
                        statusLoseBy.text = "Killed by " + killedBy;
                    else
                        statusLoseBy.gameObject.SetActive(false);
                }
            }

            [System.Serializable]

            public class TypeTwo
            {
                public RectTransform itself;
                public TextMeshProUGUI textRank;
                public GameObject particleWin;
                public RankResultUIController rankResultUIController;
                public Item killCount;
                public Reward rewardExperience;
                public Reward rewardCoins;
                [HideInInspector]
                public Vector3 originalScaleTextRank;
                [HideInInspector]
                public Vector3 originalScaleKillCount;
                [HideInInspector]
                public Vector3 originalScaleRewardExperience;
                [HideInInspector]
                public Vector3 originalScaleRewardCoins;
                protected bool initialized;
                [HideInInspector]
                public int rank;

                public void Initialize()
                {
                    if (initialized)
                        return;

                    particleWin.SetActive(false);

                    originalScaleTextRank = this.textRank.rectTransform.SetToZeroScale();
                    originalScaleKillCount = this.killCount.itself.SetToZeroScale();
                    originalScaleRewardExperience = this.rewardExperience.itself.SetToZeroScale();
                    originalScaleRewardCoins = this.rewardCoins.itself.SetToZeroScale();

                    initialized = true;
                }

                public void Initialize(int experienceGain, int coinGain, List<Player> allPlayers)
                {
                    rankResultUIController.Initialize(allPlayers);

                    var rank = 0;
                    var killCount = 0;
                    var allPlayerArray = allPlayers.ToArray();
                    Player player = null;

                    for (var i = 0; i < allPlayerArray.Length; i++)
                        if (!allPlayerArray[i].IsBot)
                        {
                            rank = i + 1;
                            player = allPlayerArray[i];
                            break;
                        }

                    killCount = player.killCount;
                    textRank.text = rank + "<sup>";

                    switch (rank)
                    {
                        case 1:
                            textRank.text += "st";
                            break;

                        case 2:
                            textRank.text += "nd";
                            break;

                        case 3:
                            textRank.text += "rd";
                            break;

                        default:
                            textRank.text += "th";
                            break;
                    }

                    textRank.text += "</sup> Rank";
                    this.rank = rank;
                    this.killCount.Initialize(killCount);
                    this.rewardExperience.Initialize(experienceGain);
                    this.rewardCoins.Initialize(coinGain);
                }
            }

            [Header("Top Bar")]
            public RectTransform topBar;
            public PanelExperience playerExperience;
            public RectTransform playerCoin;
            public TypeOne typeOne;
            public TypeTwo typeTwo;
            [Header("Bottom Bar")]
            public RectTransform buttonFreeSpin;
            public RectTransform buttonDoubleReward;
            public RectTransform buttonFreeSkin;
            public RectTransform buttonContinue;
            public RectTransform buttonPlayAgain;
            public GameObject tutorial;
            public CanvasGroup overlayTutorial;
            public RectTransform buttonFreeSpinTutorial;
            public RectTransform buttonDoubleRewardTutorial;
            public RectTransform iconHand;
            protected Vector3 originalPositionTopBar;
            protected Vector3 originalScaleButtonFreeSpin;
            protected Vector3 originalScaleButtonDoubleReward;
            protected Vector3 originalScaleButtonFreeSkin;
            protected Vector3 originalScaleButtonContinue;
            protected Vector3 originalScaleButtonPlayAgain;
            protected int experienceGain = 1;
            protected int coinGain = 2;
            protected int type;
            protected int rewardType;
            protected List<Player> allPlayers;

            protected override void Initialize()
            {
                base.Initialize();

                if (initialized)
                    return;

                originalColorBackground = background.SetToTransparent();
                originalPositionTopBar = topBar.SetToTopLocal();

                typeOne.Initialize();
                typeTwo.Initialize();

                originalScaleButtonFreeSpin = buttonFreeSpin.SetToZeroScale();
                originalScaleButtonDoubleReward = buttonDoubleReward.SetToZeroScale();
                originalScaleButtonFreeSkin = buttonFreeSkin.SetToZeroScale();
                originalScaleButtonContinue = buttonContinue.SetToZeroScale();
                originalScaleButtonPlayAgain = buttonPlayAgain.SetToZeroScale();
                background.gameObject.SetActive(false);
                topBar.gameObject.SetActive(false);
                typeOne.itself.gameObject.SetActive(false);
                typeTwo.itself.gameObject.SetActive(false);
                buttonFreeSpin.gameObject.SetActive(false);
                buttonDoubleReward.gameObject.SetActive(false);
                buttonFreeSkin.gameObject.SetActive(false);
                buttonContinue.gameObject.SetActive(false);
                buttonPlayAgain.gameObject.SetActive(false);
                tutorial.SetActive(false);
                overlayTutorial.gameObject.SetActive(false);
                buttonFreeSpinTutorial.gameObject.SetActive(false);
                buttonDoubleRewardTutorial.gameObject.SetActive(false);
                iconHand.gameObject.SetActive(false);
                initialized = true;
            }

            public void InitializeEmpty()
            {
                Initialize();
            }

            public void Initialize(
                int experienceGain,
                int coinGain,
                int type,
                int rewardType,
                List<Player> allPlayers
            )
            {
                this.experienceGain = experienceGain;
                this.coinGain = coinGain;
                this.type = type;
                this.rewardType = rewardType;

                switch (type)
                {
                    case 2:
                        InitializeTwo(allPlayers);
                        break;

                    default:
                        InitializeOne(allPlayers);
                        break;
                }
            }

            protected void InitializeOne(List<Player> allPlayers)
            {
                var rank = 0;
                var killCount = 0;
                var allPlayerArray = allPlayers.ToArray();
                Player player = null;

                for (var i = 0; i < allPlayerArray.Length; i++)
                    if (!allPlayerArray[i].IsBot)
                    {
                        rank = i + 1;
                        player = allPlayerArray[i];
                        break;
                    }

                string killedBy = player.killedBy;
                killCount = player.killCount;
                typeOne.Initialize(experienceGain, coinGain, (rank == 1), rank, killCount, killedBy);
            }

            protected void InitializeTwo(List<Player> allPlayers)
            {
                this.allPlayers = allPlayers;
                typeTwo.Initialize(experienceGain, coinGain, allPlayers);
            }

            public override float Show()
            {
                switch (type)
                {
                    case 2:
                        typeOne.itself.gameObject.SetActive(false);
                        typeTwo.itself.gameObject.SetActive(true);
                        break;

                    default:
                        typeOne.itself.gameObject.SetActive(true);
                        typeTwo.itself.gameObject.SetActive(false);
                        break;
                }

                switch (type)
                {
                    case 2:
                        return ShowTwo();
                    default:
                        return ShowOne();
                }
            }

            protected float ShowOne()
            {
                Initialize();
                var totalSequenceDelay = 0f;
                var sequence = DOTween.Sequence();
                // Background
                sequence.Insert(totalSequenceDelay,
                    background.gameObject.Show(background.DOFade(0.78431372549019f, animationDuration)));
                totalSequenceDelay += animationDuration;
                // Top Bar
                sequence.Insert(totalSequenceDelay,
                    topBar.gameObject.Show(topBar.DOLocalMove(originalPositionTopBar, animationDuration)));
                totalSequenceDelay += animationDuration / 2f;
                sequence.Insert(totalSequenceDelay,
                    typeOne.status.gameObject
                        .Show(typeOne.status.DOScale(typeOne.originalScaleStatus, animationDuration))
                        .OnComplete(() =>
                        {
                            if (typeOne.isWinning)
                                typeOne.particleWin.SetActive(true);
                        }));
                totalSequenceDelay += animationDuration / 2f;
                sequence.Insert(totalSequenceDelay,
                    typeOne.itemRank.itself.gameObject.Show(typeOne.itemRank.itself.DOScale(typeOne.originalScaleItemRank,
                        animationDuration)));
                totalSequenceDelay += animationDuration / 2f;
                sequence.Insert(totalSequenceDelay,
                    typeOne.itemKill.itself.gameObject.Show(typeOne.itemKill.itself.DOScale(typeOne.originalScaleItemKill,
                        animationDuration)));
                totalSequenceDelay += animationDuration / 2f;
                sequence.Insert(totalSequenceDelay,
                    typeOne.rewardCoins.itself.gameObject
                        .Show(typeOne.rewardCoins.itself.DOScale(typeOne.originalScaleRewardCoins, animationDuration)
                        .OnComplete(() => { SpawnCoins(); })));
                sequence.Insert(totalSequenceDelay,
                    typeOne.rewardExperience.itself.gameObject
                        .Show(typeOne.rewardExperience.itself.DOScale(typeOne.originalScaleRewardExperience,
                            animationDuration).OnComplete(() => { SpawnExperience(); })));
                totalSequenceDelay += animationDuration;

                if (!SecurePrefs.GetBool("user_first_gacha") &&
                    Singleton<AlbezaController>.Instance.IsRewardedAdAvailable)
                {
                    var rewardButton = buttonFreeSpin;
                    var originalScaleRewardButton = originalScaleButtonFreeSpin;

                    if (rewardType == 0)
                    {
                        if (RemoteVars.Get<int>("result_reward_type", "reward_type") == 1)
                        {
                            rewardButton = buttonDoubleReward;
                            originalScaleRewardButton = originalScaleButtonDoubleReward;
                        }
                    }
                    else
                    {
                        if (buttonFreeSkin == null)
                        {
                            Debug.LogWarning("Button free skin haven't been initialized");
                            rewardButton = buttonFreeSpin;
                            originalScaleRewardButton = originalScaleButtonFreeSpin;
                        }
                        else
                        {
                            rewardButton = buttonFreeSkin;
                            originalScaleRewardButton = originalScaleButtonFreeSkin;
                        }
                    }

                    sequence.Insert(totalSequenceDelay,
                        rewardButton.gameObject.Show(rewardButton.DOScale(originalScaleRewardButton,
                            animationDuration)));
                    totalSequenceDelay += animationDuration;
                }

                if (SecurePrefs.GetBool("user_first_gacha"))
                {
                    totalSequenceDelay++;
                    tutorial.SetActive(true);
                    overlayTutorial.gameObject.SetActive(true);
                    overlayTutorial.alpha = 0f;
                    buttonFreeSpinTutorial.gameObject.SetActive(false);
                    buttonDoubleRewardTutorial.gameObject.SetActive(false);
                    iconHand.gameObject.SetActive(false);
                    sequence.Insert(totalSequenceDelay, overlayTutorial.DOFade(1f, 0.25f));
                    sequence.InsertCallback(totalSequenceDelay + 0.5f, () =>
                    {
                        RectTransform rectTransform = buttonFreeSpinTutorial;
                        Vector3 originalScale = originalScaleButtonFreeSpin;

                        if (RemoteVars.Get<int>("result_reward_type", "reward_type") == 1)
                        {
                            rectTransform = buttonDoubleRewardTutorial;
                            originalScale = originalScaleButtonDoubleReward;
                        }

                        rectTransform.gameObject.SetActive(true);
                        rectTransform.transform.localScale = Vector3.zero;
                        rectTransform.DOScale(originalScale, animationDuration);
                    });
                    sequence.InsertCallback(totalSequenceDelay + 2f, () =>
                    {
                        iconHand.gameObject.SetActive(true);
                        iconHand.transform.localScale = Vector3.zero;
                        iconHand.DOScale(1f, 0.25f).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            iconHand.DOScale(0.75f, 0.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
                        });
                    });
                    sequence.InsertCallback(totalSequenceDelay + 1.5f, () =>
                    {
                        RectTransform rectTransform = buttonContinue;
                        Vector3 originalScale = originalScaleButtonContinue;

                        if (RemoteVars.Get<int>("result_change_scene_type", "scene_type") == 1)
                        {
                            rectTransform = buttonPlayAgain;
                            originalScale = originalScaleButtonPlayAgain;
                        }

                        sequence.Insert(totalSequenceDelay,
                            rectTransform.gameObject.Show(rectTransform.DOScale(originalScale,
                                animationDuration)));
                        totalSequenceDelay += animationDuration / 2f;
                    });
                }
                else
                {
                    overlayTutorial.gameObject.SetActive(false);
                    totalSequenceDelay += 2f;
                    RectTransform rectTransform = buttonContinue;
                    Vector3 originalScale = originalScaleButtonContinue;

                    if (RemoteVars.Get<int>("result_change_scene_type", "scene_type") == 1)
                    {
                        rectTransform = buttonPlayAgain;
                        originalScale = originalScaleButtonPlayAgain;
                    }

                    sequence.Insert(totalSequenceDelay,
                        rectTransform.gameObject.Show(
                            rectTransform.DOScale(originalScale, animationDuration)));
                    totalSequenceDelay += animationDuration / 2f;
                }

                return totalSequenceDelay;
            }

            protected float ShowTwo()
            {
                Initialize();
                var totalSequenceDelay = 0f;
                var sequence = DOTween.Sequence();
                // Background
                sequence.Insert(totalSequenceDelay,
                    background.gameObject.Show(background.DOFade(0.78431372549019f, animationDuration)));
                totalSequenceDelay += animationDuration;
                // Top Bar
                sequence.Insert(totalSequenceDelay,
                    topBar.gameObject.Show(topBar.DOLocalMove(originalPositionTopBar, animationDuration)));
                totalSequenceDelay += animationDuration / 2f;
                sequence.Insert(totalSequenceDelay,
                    typeTwo.textRank.gameObject
                        .Show(typeTwo.textRank.rectTransform
                            .DOScale(typeTwo.originalScaleTextRank, animationDuration).OnComplete(() =>
                        {
                            if (typeTwo.rank == 1)
                                typeTwo.particleWin.SetActive(true);
                        })));
                totalSequenceDelay += animationDuration / 2f;

                foreach (RankResultUI rankResultUI in typeTwo.rankResultUIController
                             .RankResultUserInterfaces)
                {
                    sequence.Insert(totalSequenceDelay, rankResultUI.itself.gameObject.Show(
                        rankResultUI.itself.DOScale(
                            rankResultUI.originalScaleGameObject, animationDuration)));
                    totalSequenceDelay += animationDuration / 4f;
                }

                sequence.Insert(totalSequenceDelay, typeTwo.killCount.itself.gameObject.Show(
                    typeTwo.killCount.itself.DOScale(typeTwo.originalScaleKillCount, animationDuration)));
                sequence.Insert(totalSequenceDelay,
                    typeTwo.rewardExperience.itself.gameObject
                        .Show(typeTwo.rewardExperience.itself.DOScale(typeTwo.originalScaleRewardExperience,
                            animationDuration).OnComplete(() => { SpawnExperience(); })));
                sequence.Insert(totalSequenceDelay,
                    typeTwo.rewardCoins.itself.gameObject
                        .Show(typeTwo.rewardCoins.itself.DOScale(typeTwo.originalScaleRewardCoins, animationDuration)
                        .OnComplete(() => { SpawnCoins(); })));
                totalSequenceDelay += animationDuration / 2f;

                if (!SecurePrefs.GetBool("user_first_gacha") &&
                    Singleton<AlbezaController>.Instance.IsRewardedAdAvailable)
                {
                    var rewardButton = buttonFreeSpin;
                    var originalScaleRewardButton = originalScaleButtonFreeSpin;

                    if (rewardType == 0)
                    {
                        if (RemoteVars.Get<int>("result_reward_type", "reward_type") == 1)
                        {
                            rewardButton = buttonDoubleReward;
                            originalScaleRewardButton = originalScaleButtonDoubleReward;
                        }
                    }
                    else
                    {
                        if (buttonFreeSkin == null)
                        {
                            Debug.LogWarning("Button free skin haven't been initialized");
                            rewardButton = buttonFreeSpin;
                            originalScaleRewardButton = originalScaleButtonFreeSpin;
                        }
                        else
                        {
                            rewardButton = buttonFreeSkin;
                            originalScaleRewardButton = originalScaleButtonFreeSkin;
                        }
                    }

                    sequence.Insert(totalSequenceDelay,
                        rewardButton.gameObject.Show(rewardButton.DOScale(originalScaleRewardButton,
                            animationDuration)));
                    totalSequenceDelay += animationDuration;
                }

                if (SecurePrefs.GetBool("user_first_gacha"))
                {
                    totalSequenceDelay++;
                    tutorial.SetActive(true);
                    overlayTutorial.gameObject.SetActive(true);
                    overlayTutorial.alpha = 0f;
                    buttonFreeSpinTutorial.gameObject.SetActive(false);
                    buttonDoubleRewardTutorial.gameObject.SetActive(false);
                    iconHand.gameObject.SetActive(false);
                    sequence.Insert(totalSequenceDelay, overlayTutorial.DOFade(1f, 0.25f));
                    sequence.InsertCallback(totalSequenceDelay + 0.5f, () =>
                    {
                        RectTransform rectTransform = buttonFreeSpinTutorial;
                        Vector3 originalScale = originalScaleButtonFreeSpin;

                        if (RemoteVars.Get<int>("result_reward_type", "reward_type") == 1)
                        {
                            rectTransform = buttonDoubleRewardTutorial;
                            originalScale = originalScaleButtonDoubleReward;
                        }

                        rectTransform.gameObject.SetActive(true);
                        rectTransform.transform.localScale = Vector3.zero;
                        rectTransform.DOScale(originalScale, animationDuration);
                    });
                    sequence.InsertCallback(totalSequenceDelay + 2f, () =>
                    {
                        iconHand.gameObject.SetActive(true);
                        iconHand.transform.localScale = Vector3.zero;
                        iconHand.DOScale(1f, 0.25f).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            iconHand.DOScale(0.75f, 0.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
                        });
                    });
                    sequence.InsertCallback(totalSequenceDelay + 1.5f, () =>
                    {
                        RectTransform rectTransform = buttonContinue;
                        Vector3 originalScale = originalScaleButtonContinue;

                        if (RemoteVars.Get<int>("result_change_scene_type", "scene_type") == 1)
                        {
                            rectTransform = buttonPlayAgain;
                            originalScale = originalScaleButtonPlayAgain;
                        }

                        sequence.Insert(totalSequenceDelay,
                            rectTransform.gameObject.Show(rectTransform.DOScale(originalScale,
                                animationDuration)));
                        totalSequenceDelay += animationDuration / 2f;
                    });
                }
                else
                {
                    overlayTutorial.gameObject.SetActive(false);
                    totalSequenceDelay += 2f;
                    RectTransform rectTransform = buttonContinue;
                    Vector3 originalScale = originalScaleButtonContinue;

                    if (RemoteVars.Get<int>("result_change_scene_type", "scene_type") == 1)
                    {
                        rectTransform = buttonPlayAgain;
                        originalScale = originalScaleButtonPlayAgain;
                    }

                    sequence.Insert(totalSequenceDelay,
                        rectTransform.gameObject.Show(
                            rectTransform.DOScale(originalScale, animationDuration)));
                    totalSequenceDelay += animationDuration / 2f;
                }

                return totalSequenceDelay;
            }

            public void SpawnCoins()
            {
                UserData.AddCoins(coinGain);
                Vector3 position = Vector3.zero;

                switch (type)
                {
                    case 2:
                        position = typeTwo.rewardCoins.itself.position;
                        break;

                    default:
                        position = typeOne.rewardCoins.itself.position;
                        break;
                }

                Singleton<CurrencyEffectController>.Instance.SpawnCoins(coinGain, position, PanelCoin.Instance,
                    Color.white);
            }

            public void SpawnExperience()
            {
                UserData.AddExperience(experienceGain);
                Vector3 position = Vector3.zero;

                switch (type)
                {
                    case 2:
                        position = typeTwo.rewardExperience.itself.position;
                        break;

                    default:
                        position = typeOne.rewardExperience.itself.position;
                        break;
                }

                Singleton<CurrencyEffectController>.Instance.SpawnExperience(experienceGain, position,
                    PanelExperience.Instance, Color.white);
            }

            public void HideTutorial()
            {
                overlayTutorial.gameObject.SetActive(false);
                buttonFreeSpinTutorial.gameObject.SetActive(false);
                buttonDoubleRewardTutorial.gameObject.SetActive(false);
                iconHand.gameObject.SetActive(false);
            }

            public void ShowRewardButton()
            {
                var rectTransform = buttonFreeSpin;
                var originalScale = originalScaleButtonFreeSpin;

                if (RemoteVars.Get<int>("result_reward_type", "reward_type") == 1)
                {
                    rectTransform = buttonDoubleReward;
                    originalScale = originalScaleButtonDoubleReward;
                }

                rectTransform.gameObject.SetActive(true);
                rectTransform.transform.localScale = originalScale;
            }
        }

        public enum ResultType
        {
            NULL,
            KillCount,
            FollowerCount
        }

        [Header("User Interface")]
        public UserInterface userInterface;
        private bool isUsingNewResult;
        private bool shouldShowRewardedAd;
        private List<GameObject> allInstantiatedGameObject;
        private string cosmeticId;

        protected override void Awake()
        {
            base.Awake();
        }

        public void InitializeUserInterface()
        {
            userInterface.InitializeEmpty();
        }

        public void InitializeUserInterface(int experienceGain, int coinGain, List<Player> allPlayersSortByScore,
            List<GameObject> allInstantiatedGameObject, bool shouldShowRewarded, ResultType resultType)
        {
            this.allInstantiatedGameObject = allInstantiatedGameObject;
            shouldShowRewardedAd = shouldShowRewarded;
            var rewardType = 0;

            if (!SecurePrefs.GetBool("user_first_gacha"))
            {
                int lastRewardType = SecurePrefs.GetInt("user_last_reward_type");
                rewardType = lastRewardType == 0 ? 1 : 0;

                if (rewardType == 1)
                {
                    cosmeticId = Cosmetics.GenerateLimitedDurationCosmetics();

                    if (string.IsNullOrEmpty(cosmeticId) || Cosmetics.IsExistLimitedDurationCosmetic())
                        rewardType = 0;
                    else
                        AppController.Instance.UpdateFreeSkinMesh(cosmeticId);
                }

                SecurePrefs.SetInt("user_last_reward_type", rewardType);
            }
            else
            {
                SecurePrefs.SetInt("user_last_reward_type", -1);
            }

            int type = Mathf.Max(1, (int)resultType);
            userInterface.Initialize(experienceGain, coinGain, type, rewardType, allPlayersSortByScore);
        }

        public void ShowUserInterface()
        {
            StartCoroutine(ShowUserInterfaceCoroutine());
        }

        public IEnumerator ShowUserInterfaceCoroutine(float delay = 0f)
        {
            yield return new WaitForSeconds(delay);
            userInterface.Show();
        }

        public void TutorialFreeSpin()
        {
            MenuController.loadGacha = true;
            SecurePrefs.SetBool("user_first_gacha", false);
            LoadMenu();
        }

        public void TutorialDoubleReward()
        {
            SecurePrefs.SetBool("user_first_gacha", false);
            userInterface.HideTutorial();
            userInterface.ShowRewardButton();
            userInterface.SpawnCoins();
            userInterface.SpawnExperience();
        }

        public void FreeSpin()
        {
            AppController.Instance.DisableInputIfRewardedAvailable();
            AlbezaController.Instance.ShowRewardedAd(success =>
            {
                if (success)
                {
                    AppController.Instance.IncrementWatchAdsMission();
                    MenuController.loadGacha = true;
                    SecurePrefs.SetBool("user_first_gacha", false);
                    LoadMenu();
                }
            }, "Game");
        }

        public void DoubleReward()
        {
            AppController.Instance.DisableInputIfRewardedAvailable();
            AlbezaController.Instance.ShowRewardedAd(success =>
            {
                if (success)
                {
                    AppController.Instance.IncrementWatchAdsMission();
                    SecurePrefs.SetBool("user_first_gacha", false);
                    userInterface.SpawnCoins();
                    userInterface.SpawnExperience();
                }
            }, "Game");
        }

        public void FreeSkin()
        {
            AppController.Instance.DisableInputIfRewardedAvailable();
            AlbezaController.Instance.ShowRewardedAd(success =>
            {
                if (success)
                {
                    AppController.Instance.IncrementWatchAdsMission();

                    if (!string.IsNullOrEmpty(cosmeticId))
                    {
                        SecurePrefs.SetLong("limited_duration_cosmetic" + cosmeticId,
                            DateTime.UtcNow.Ticks);
                        SecurePrefs.SetString("user_equipped_cosmetic", cosmeticId);
                    }

                    LoadMenu();
                }
            }, "Game");
        }

        public void LoadMenu()
        {
            AlbezaController.Instance.DisableInput();
            FadeController.Show(() =>
            {
                MainController.Instance.OriginalBackgroundMusic(false);
                AlbezaController.Instance.EnableInput();
                DestroyAllObject();
                SceneManager.UnloadSceneAsync(SecurePrefs.GetString("user_map_scene_name"));
                SceneManager.UnloadSceneAsync("Game");
                SceneManager.UnloadSceneAsync("ResultClassic");
                SceneManager.LoadScene("Menu", LoadSceneMode.Additive);
            });
        }

        public void Continue()
        {
            if (shouldShowRewardedAd && AlbezaController.Instance.IsRewardedAdAvailable)
            {
                AppController.Instance.DisableInputIfRewardedAvailable();
                AlbezaController.Instance.ShowRewardedAd(success =>
                {
                    if (success)
                        AppController.Instance.IncrementWatchAdsMission();
                }, "Revive");
            }
            else
            {
                AppController.Instance.DisableInputIfRewardedAvailable();
                AlbezaController.Instance.ShowInterstitialAd(success =>
                {
                    if (success)
                        AppController.Instance.IncrementWatchAdsMission();
                });
            }

            LoadMenu();
        }

        public void DestroyAllObject()
        {
            for (var i = 0; i < allInstantiatedGameObject.Count;)
            {
                if (allInstantiatedGameObject[i] != null)
                {
                    Destroy(allInstantiatedGameObject[i]);
                    allInstantiatedGameObject.RemoveAt(i);
                }
                else
                {
                    ++i;
                }
            }
        }

        public void PlayAgain()
        {
            if (shouldShowRewardedAd && AlbezaController.Instance.IsRewardedAdAvailable)
            {
                AppController.Instance.DisableInputIfRewardedAvailable();
                AlbezaController.Instance.ShowRewardedAd(success =>
                {
                    if (success)
                        AppController.Instance.IncrementWatchAdsMission();

                    ReloadGame();
                }, "Revive");
            }
            else
            {
                AppController.Instance.DisableInputIfRewardedAvailable();
                AlbezaController.Instance.ShowInterstitialAd(success =>
                {
                    if (success)
                        AppController.Instance.IncrementWatchAdsMission();

                    ReloadGame();
                });
            }
        }

        private void ReloadGame()
        {
            AlbezaController.Instance.DisableInput();
            FadeController.Show(() =>
            {
                AlbezaController.Instance.EnableInput();
                DestroyAllObject();
                SceneManager.UnloadSceneAsync(SecurePrefs.GetString("user_map_scene_name"));
                SceneManager.UnloadSceneAsync("Game");
                SceneManager.UnloadSceneAsync("ResultClassic");
                SceneManager.LoadScene("Game", LoadSceneMode.Additive);
            });
        }
    }
    #endregion
}
