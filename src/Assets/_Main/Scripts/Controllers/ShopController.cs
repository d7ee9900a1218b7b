/*
 * Runs the shop screen: at Start the controller passes its serialized coin and bundle id lists to
 * the nested UserInterface, which sizes the two grids, binds existing coin cells and creates a
 * cell for each bundle still on offer, and then animates the screen in. Every cell's button starts
 * an IAPManager purchase by product id, and a successful bundle purchase refreshes the menu and
 * removes that cell. A separate free-coin path shows a rewarded ad, grants 50 coins and raises
 * OnWatchFreeCoin. Show and Hide stagger DOTween tweens and return the total offset, which the
 * hide coroutine waits on before Back leaves the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using Five;
using Albeza;

namespace Follower
{
    public class ShopController : SceneSingleton<ShopController>
    {
        [Serializable]
        public class UserInterface : BaseUserInterfacePanel
        {
            /// <summary>
            /// Switches between tab pages: one tab at a time gets the enabled colour and an active
            /// container, and the shared ScrollRect is pointed at that container.
            /// </summary>
            [Serializable]
            public class TabLayout
            {
                [Serializable]
                public class Tab
                {
                    public RectTransform itself;

                    public Image background;
                    public Button button;
                    public RectTransform container;

                    /// <summary>
                    /// Falls back to components on the tab root when background or button were not
                    /// assigned in the inspector; Enable and Disable call it first so that fallback
                    /// always happens before the fields are used.
                    /// </summary>
                    public void Initialize()
                    {
                        if (this.background == null)
                            this.background = this.itself.gameObject.GetComponent<Image>();

                        if (this.button == null)
                            this.button = this.itself.gameObject.GetComponent<Button>();
                    }

                    /// <summary>
                    /// Returns the container so the caller can make it the ScrollRect content.
                    /// </summary>
                    public RectTransform Enable(Color colorBackground)
                    {
                        this.Initialize();
                        this.background.color = colorBackground;
                        this.container.gameObject.SetActive(true);
                        return this.container;
                    }

                    public void Disable(Color colorBackground)
                    {
                        this.Initialize();
                        this.background.color = colorBackground;
                        this.container.gameObject.SetActive(false);
                    }
                }

                public Tab[] tab;
                public ScrollRect scrollRect;
                public Color enabledColorBackground;
                public Color disabledColorBackground;

                /// <summary>
                /// Tab selected when Initialize first runs; Enable overwrites it on every click.
                /// </summary>
                private int index = 0;

                public void Initialize()
                {
                    for (int i = 0; i < this.tab.Length; i++)
                    {
                        // The loop variable is copied because C# shares one for-loop variable
                        // across iterations; without the copy every listener would call Enable
                        // with tab.Length.
                        int index = i;
                        this.tab[i].button.onClick.AddListener(() =>
                        {
                            this.Enable(index);
                        });
                    }

                    // Set to first tab
                    this.Enable(this.index);
                }

                /// <summary>
                /// Walks all tabs so exactly one is enabled; an index outside 0..tab.Length-1
                /// leaves every tab disabled and ScrollRect.content unchanged.
                /// </summary>
                public void Enable(int index)
                {
                    this.index = index;
                    for (int i = 0; i < tab.Length; i++)
                    {
                        if (i == index)
                        {
                            scrollRect.content = this.tab[i].Enable(this.enabledColorBackground);
                        }
                        else
                        {
                            this.tab[i].Disable(this.disabledColorBackground);
                        }
                    }
                }
            }

            public class FreeCoins
            {
                public RectTransform itself;
                public TextMeshProUGUI amount;

                /// <summary>
                /// For example, the default 50 gives "FREE +" followed by the formatted 50.
                /// </summary>
                public void Initialize(int amountValue = 50)
                {
                    this.amount.text = "FREE +" + Extensions.Format(amountValue);
                }
            }

            public class Item
            {
                public RectTransform itself;
                public TextMeshProUGUI gain;
                public TextMeshProUGUI cost;

                /// <summary>
                /// Gain and cost are formatted separately, and the cost is prefixed with "USD ".
                /// </summary>
                public void Initialize(int gainValue = 1500, float costValue = 0.99f)
                {
                    this.gain.text = Extensions.Format(gainValue);
                    this.cost.text = "USD " + Extensions.Format(costValue);
                }
            }

            public RectTransform topBar;
            public RectTransform title;
            public RectTransform tabs;
            public RectTransform buttonFreeCoin;
            public RectTransform contents;

            /// <summary>
            /// Resting transforms captured once in Initialize; Show moves or scales back to them.
            /// </summary>
            protected Vector3 originalPositionTopBar;
            protected Vector3 originalScaleTitle;
            protected Vector3 originalScaleTabs;
            protected Vector3 originalScaleButtonFreeCoin;
            protected Vector3 originalPositionContents;

            public TabLayout tabLayout;

            public RectTransform coinsContainer;
            public GameObject bundlePrefab;
            public RectTransform bundlesContainer;

            /// <summary>
            /// The initialized guard keeps tab listeners from being added twice and the resting
            /// transforms from being re-captured after they have been moved off screen.
            /// </summary>
            protected override void Initialize()
            {
                base.Initialize();

                if (this.initialized)
                    return;

                this.tabLayout.Initialize();

                this.originalPositionTopBar = this.topBar.SetToTopLocal();
                this.originalScaleTitle = this.title.SetToZeroScale();
                this.originalScaleTabs = this.tabs.SetToZeroScale();
                this.originalScaleButtonFreeCoin = this.buttonFreeCoin.SetToZeroScale();
                this.originalPositionContents = this.contents.SetToBottomLocal();

                this.initialized = true;
            }

            /// <summary>
            /// Coin ids bind to cells that already exist under coinsContainer, in order, so any ids
            /// beyond the current child count get no cell. Bundle cells are created from
            /// bundlePrefab instead.
            /// </summary>
            public void Initialize(string[] coins, string[] bundles)
            {
                int childCount = this.coinsContainer.transform.childCount;

                if (coins.Length > 0)
                {
                    GridLayoutGroup gridLayoutGroup = this.coinsContainer.gameObject.GetComponent<GridLayoutGroup>();
                    Vector2 adjustedSizeDelta = this.coinsContainer.sizeDelta;
                    int totalCoins = coins.Length;
                    // The coin grid has two cells per row, so the row count rounds up: 5 coins
                    // give 5/2 = 2, plus 1 for the remainder, which makes 3 rows.
                    int totalRows = totalCoins / 2;
                    if (totalCoins % 2 != 0) totalRows += 1;
                    float combinedPadding = gridLayoutGroup.padding.top + gridLayoutGroup.padding.bottom + 360;
                    float combinedCellSize = gridLayoutGroup.cellSize.y * totalRows;
                    float combinedSpacing = gridLayoutGroup.spacing.y * totalRows;
                    // Example with padding 10 and 10, cell height 200 and spacing 20 for 3 rows:
                    // 20 + 360 + 600 + 60 = 1040.
                    adjustedSizeDelta.y = combinedPadding + combinedCellSize + combinedSpacing;
                    this.coinsContainer.sizeDelta = adjustedSizeDelta;
                }

                for (int i = 0; i < coins.Length; i++)
                {
                    if (i < childCount)
                    {
                        GameObject child = this.coinsContainer.transform.GetChild(i).gameObject;
                        ShopCoinUI coin = child.GetComponent<ShopCoinUI>();
                        // Children without a ShopCoinUI are left untouched and get no purchase
                        // listener.
                        if (coin != null)
                        {
                            coin.Initialize(coins[i]);

                            child.SetActive(true);

                            Button button = child.GetComponent<Button>();
                            button.onClick.AddListener(() =>
                            {
                                // The listener captures coin, so each cell buys its own product id
                                // through AppController.IapId.
                                IAPManager.Instance.Purchase(AppController.IapId(coin.shopCoin.id), (result) =>
                                {
                                });
                            });
                        }
                    }
                }

                if (bundles.Length > 0)
                {
                    GridLayoutGroup gridLayoutGroup = this.bundlesContainer.gameObject.GetComponent<GridLayoutGroup>();
                    Vector2 adjustedSizeDelta = this.bundlesContainer.sizeDelta;
                    int totalBundles = bundles.Length;
                    // Bundles are stacked one per row, so this is the coin formula with the row
                    // count equal to the bundle count.
                    float combinedPadding = gridLayoutGroup.padding.top + gridLayoutGroup.padding.bottom + 360;
                    float combinedCellSize = gridLayoutGroup.cellSize.y * totalBundles;
                    float combinedSpacing = gridLayoutGroup.spacing.y * totalBundles;
                    adjustedSizeDelta.y = combinedPadding + combinedCellSize + combinedSpacing;
                    this.bundlesContainer.sizeDelta = adjustedSizeDelta;
                }

                for (int i = 0; i < bundles.Length; i++)
                {
                    // Bundles the player already owns are skipped entirely.
                    if (!AppController.Instance.IsBundleBought(bundles[i]))
                    {
                        GameObject bundleObject = GameObject.Instantiate(this.bundlePrefab);
                        ShopBundleUI bundle = bundleObject.GetComponent<ShopBundleUI>();

                        ShopBundle shopBundle = Shop.GetBundle(bundles[i]);
                        // A limited bundle is listed only between its promo start and its expiry;
                        // outside that window the loop moves on before initialising the cell.
                        if (Shop.IsBundleLimited(shopBundle))
                        {
                            if (!(((ShopBundleLimited)shopBundle).IsLimitedPromoStarted() && !((ShopBundleLimited)shopBundle).IsLimitedPromoExpired()))
                            {
                                continue;
                            }
                        }

                        bundle.Initialize(shopBundle);
                        // After reparenting, the scale is reset to Vector3.one so the cell keeps
                        // its prefab size inside the container.
                        bundleObject.transform.SetParent(this.bundlesContainer);
                        bundleObject.transform.localScale = Vector3.one;
                        bundleObject.SetActive(true);

                        Button button = bundleObject.GetComponent<Button>();
                        button.onClick.AddListener(() =>
                        {
                            IAPManager.Instance.Purchase(AppController.IapId(bundle.shopBundle.id), (result) =>
                            {
                                // On success the menu is re-initialised and this cell is
                                // destroyed; other results leave the cell in place.
                                if (result == IAPManager.PurchaseResult.Success)
                                {
                                    MenuController.Instance.InitializeUserInterface();

                                    GameObject.Destroy(bundleObject);
                                }
                            });
                        });
                    }
                }
            }

            /// <summary>
            /// Staggered entry: with base.Show returning 0 and animationDuration 0.4, the
            /// background fades at 0, the top bar moves at 0.4, the title at 0.6, tabs at 0.8, the
            /// free-coin button at 1.0 and the contents at 1.2, and 1.4 is returned.
            /// </summary>
            public override float Show()
            {
                float duration = base.Show();
                Sequence sequence = DOTween.Sequence();

                sequence.Insert(duration, this.background.gameObject.Show(this.background.DOFade(0.784313738f, this.animationDuration)));

                duration += this.animationDuration;
                sequence.Insert(duration, this.topBar.gameObject.Show(this.topBar.DOLocalMove(this.originalPositionTopBar, this.animationDuration)));

                duration += (this.animationDuration / 2);
                sequence.Insert(duration, this.title.gameObject.Show(this.title.DOScale(this.originalScaleTitle, this.animationDuration)));

                duration += (this.animationDuration / 2);
                sequence.Insert(duration, this.tabs.gameObject.Show(this.tabs.DOScale(this.originalScaleTabs, this.animationDuration / 2)));

                duration += (this.animationDuration / 2);
                sequence.Insert(duration, this.buttonFreeCoin.gameObject.Show(this.buttonFreeCoin.DOScale(this.originalScaleButtonFreeCoin, this.animationDuration / 2)));

                duration += (this.animationDuration / 2);
                sequence.Insert(duration, this.contents.gameObject.Show(this.contents.DOLocalMove(this.originalPositionContents, this.animationDuration / 2)));

                duration += (this.animationDuration / 2);

                return duration;
            }

            /// <summary>
            /// Reverse of Show: contents drop two screen heights first, then the free-coin button,
            /// tabs and title shrink, the top bar rises two screen heights and the background
            /// fades. Each step is offset by half animationDuration, so 0.4 returns 1.2 when
            /// base.Hide returns 0.
            /// </summary>
            public override float Hide()
            {
                float duration = base.Hide();
                Sequence sequence = DOTween.Sequence();

                sequence.Insert(duration, this.contents.gameObject.Hide(this.contents.DOLocalMove(this.originalPositionContents + Vector3.down * Screen.height * 2, this.animationDuration / 2)));

                duration += (this.animationDuration / 2);
                sequence.Insert(duration, this.buttonFreeCoin.gameObject.Hide(this.buttonFreeCoin.DOScale(0, this.animationDuration / 2)));

                duration += (this.animationDuration / 2);
                sequence.Insert(duration, this.tabs.gameObject.Hide(this.tabs.DOScale(0, this.animationDuration / 2)));

                duration += (this.animationDuration / 2);
                sequence.Insert(duration, this.title.gameObject.Hide(this.title.DOScale(0, this.animationDuration / 2)));

                duration += (this.animationDuration / 2);
                sequence.Insert(duration, this.topBar.gameObject.Hide(this.topBar.DOLocalMove(this.originalPositionTopBar + Vector3.up * Screen.height * 2, this.animationDuration / 2)));

                duration += (this.animationDuration / 2);
                sequence.Insert(duration, this.background.gameObject.Hide(this.background.DOFade(0, this.animationDuration / 2)));

                duration += (this.animationDuration / 2);

                return duration;
            }
        }

        /// <summary>
        /// Raised after a rewarded ad succeeds and its coins are added, so other screens can react.
        /// </summary>
        public System.Action OnWatchFreeCoin;

        /// <summary>
        /// Product ids that Initialize turns into coin cells and bundle cells.
        /// </summary>
        public string[] coins;
        public string[] bundles;

        public UserInterface userInterface;

        private void Start()
        {
            this.InitializeUserInterface();
            this.ShowUserInterface();
        }

        override protected void OnDestroy()
        {
            base.OnDestroy();

            // Clears subscribers when the scene object is destroyed so the delegate stops holding
            // references to them.
            if (this.OnWatchFreeCoin != null) this.OnWatchFreeCoin = null;
        }

        /// <summary>
        /// Input is disabled before the ad is requested. On success the watch-ads mission is
        /// incremented, 50 coins are added, the coin effect is spawned at the free-coin button's
        /// position with PanelCoin.Instance as the target, and OnWatchFreeCoin fires; a failed ad
        /// grants nothing.
        /// </summary>
        public void FreeCoin()
        {
            AppController.Instance.DisableInputIfRewardedAvailable();
            AlbezaController.Instance.ShowRewardedAd((success) =>
            {
                if (success)
                {
                    AppController.Instance.IncrementWatchAdsMission();

                    int freeCoinAmount = 50;
                    UserData.AddCoins(freeCoinAmount);

                    CurrencyEffectController.Instance.SpawnCoins(freeCoinAmount, this.userInterface.buttonFreeCoin.position, PanelCoin.Instance, Color.white);

                    if (this.OnWatchFreeCoin != null) this.OnWatchFreeCoin();
                }
            }, "free_coin");
        }

        private void InitializeUserInterface()
        {
            this.userInterface.Initialize(this.coins, this.bundles);
        }

        public void ShowUserInterface()
        {
            this.userInterface.Show();
        }

        public void HideUserInterface(System.Action<bool> callback)
        {
            StartCoroutine(this.HideUserInterfaceCoroutine(callback));
        }

        /// <summary>
        /// Waits for the duration Hide returns, so the callback and the scene change run only after
        /// the panel has animated out.
        /// </summary>
        IEnumerator HideUserInterfaceCoroutine(System.Action<bool> callback)
        {
            yield return new WaitForSeconds(this.userInterface.Hide());

            callback(true);
        }

        /// <summary>
        /// Unlike settings, leaving the shop does not show the menu UI; it only pops the additive
        /// scene.
        /// </summary>
        public void Back()
        {
            this.HideUserInterface((done) =>
            {
                AdditiveSceneManager.Instance.Back();
            });
        }
    }
}
