/*
 * The screen keeps three pieces of state, kind, allItems and itemIndex, and every action works on
 * allItems[itemIndex]. Start fills them through SelectKind, then plays the intro tween with input
 * disabled. Navigation moves the index with wrap-around. Buy and Equip write ownership and the
 * equipped id to SecurePrefs and redraw. Back reverses the intro before returning to the menu.
 * Each redraw goes through UpdateItemUI for the preview and name, and UpdateButtonAndBubbleUI for
 * the actions.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Albeza;
using DG.Tweening;
using Five;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Follower
{
    // The Cosmetics screen (scene "Cosmetics", the menu's CosmeticSelector), on the pattern of MapSelectorController:
    // browse one kind of Cosmetics.cs at a time (0 cosmetics, 1 faces, 2 circles) on the preview player, equip an
    // unlocked item, buy a Coin item or unlock an Ad item by a rewarded ad. A Mission item shows its mission until
    // the mission unlocks it; a locked item with isLockHidden is not listed.
    public class CosmeticsController : SceneSingleton<CosmeticsController>
    {
        // what the menu's and the match's players wear, by kind
        private static readonly string[] EquippedKeys = { Global.UserEquippedCosmetic, Global.UserEquippedFace, Global.UserEquippedCircle };

        public CanvasGroup overlay;

        public RectTransform buttonBack;
        public CanvasGroup canvasGroupButtonBack;

        public RectTransform panelCoins;
        public CanvasGroup canvasGroupPanelCoins;

        public RectTransform panelKinds;
        public CanvasGroup canvasGroupPanelKinds;

        public RectTransform buttonPreviousItem;
        public CanvasGroup canvasGroupPreviousItem;
        public RectTransform buttonNextItem;
        public CanvasGroup canvasGroupNextItem;

        public RectTransform panelBubble;
        public CanvasGroup canvasGroupBubble;
        public RectTransform panelBubbleMission;
        public RectTransform panelBubbleBuy;
        public RectTransform buttonBuy;
        public CanvasGroup canvasGroupButtonBuy;
        public RectTransform buttonSelect;
        public CanvasGroup canvasGroupButtonSelect;
        public RectTransform buttonEquip;
        public CanvasGroup canvasGroupButtonEquip;

        public PlayerMeshUpdater playerMesh;
        public PlayerFaceUpdater playerFace;
        public PlayerRadiusDrawer playerCircleRadius;

        public TextMeshProUGUI textItemName;
        public GameObject iconNew;
        public TextMeshProUGUI textPrice;
        public TextMeshProUGUI textMission;
        public TextMeshProUGUI textPercentage;

        public Slider sliderPercentage;

        /// <summary>
        /// The listed items of the current kind; the list must not be empty, since every redraw and
        /// action indexes it.
        /// </summary>
        private List<CosmeticsBase> allItems;
        /// <summary>
        /// The intro tween, kept alive so Back can rewind it.
        /// </summary>
        private Sequence animationSequence;
        private int kind;
        private int itemIndex;

        IEnumerator Start()
        {
            // For skipping last input
            Singleton<AlbezaController>.Instance.DisableInput();

            SelectKind(0);

            RectTransform[] panels = { buttonBack, panelCoins, panelKinds, buttonPreviousItem, buttonNextItem };
            CanvasGroup[] canvasGroups = { canvasGroupButtonBack, canvasGroupPanelCoins, canvasGroupPanelKinds, canvasGroupPreviousItem, canvasGroupNextItem };

            overlay.alpha = 0f;
            animationSequence = DOTween.Sequence();
            // Without this the sequence would be killed on completion, and Back's SmoothRewind
            // would have nothing to reverse.
            animationSequence.SetAutoKill(false);
            animationSequence.Insert(0.00f, overlay.DOFade(1f, 0.25f));

            for (int i = 0; i < panels.Length; i++)
            {
                panels[i].transform.localScale = Vector3.zero;
                canvasGroups[i].alpha = 0f;
                // Staggered pop-in: panel i starts at 0.25 + 0.05i seconds, so the fifth starts at
                // 0.45 and the whole intro ends at 0.70.
                animationSequence.Insert(0.25f + i * 0.05f, panels[i].DOScale(1f, 0.25f).SetEase(Ease.OutBack));
                // Join starts the fade together with the scale that was just inserted.
                animationSequence.Join(canvasGroups[i].DOFade(1f, 0.25f));
            }

            yield return animationSequence.WaitForCompletion();

            Singleton<AlbezaController>.Instance.EnableInput();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Auto-kill is off, so the sequence is released here when the scene goes.
            animationSequence.Kill(false);
        }

        // The kind switch: the player in what is worn, and the kind's listed items from the one worn.
        public void SelectKind(int kind)
        {
            // Re-dressing with all three equipped ids undoes any unowned item previewed under the
            // previous kind.
            for (int i = 0; i < EquippedKeys.Length; i++)
            {
                Dress(SecurePrefs.GetString(EquippedKeys[i]));
            }

            IEnumerable<CosmeticsBase> items = kind == 0 ? Cosmetics.GetAllCosmetics()
                : kind == 1 ? (IEnumerable<CosmeticsBase>)Cosmetics.GetAllFaces() : Cosmetics.GetAllCircles();

            this.kind = kind;
            // Hidden items are listed once they are unlocked.
            allItems = items.Where(item => !item.isLockHidden || item.isUnlocked()).ToList();
            // FindIndex gives -1 when the worn id is not listed, for instance the empty string
            // from an unset key, and Max turns that into the first item.
            itemIndex = Mathf.Max(0, allItems.FindIndex(item => item.id == SecurePrefs.GetString(EquippedKeys[kind])));

            UpdateItemUI(true);
            UpdateButtonAndBubbleUI(true);
        }

        private void UpdateItemUI(bool animate)
        {
            CosmeticsBase itemData = allItems[itemIndex];

            Dress(itemData.id);
            // An id such as red_cap shows as RED CAP.
            textItemName.text = itemData.id.Replace('_', ' ').ToUpper();
            // When not animating, the new-icon change is applied with zero duration.
            UpdateIconNew(itemData.isNewAndNotEquipped(), !animate);

            if (animate)
            {
                // Killing the running tween first lets quick browsing restart the pop from half
                // size.
                textItemName.transform.DOKill(false);
                textItemName.transform.localScale = Vector3.one * 0.5f;
                textItemName.transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack);
            }
        }

        private void UpdateButtonAndBubbleUI(bool animate)
        {
            CosmeticsBase itemData = allItems[itemIndex];

            // All four are hidden first, so only the branch below decides what shows.
            buttonSelect.gameObject.SetActive(false);
            buttonEquip.gameObject.SetActive(false);
            buttonBuy.gameObject.SetActive(false);
            panelBubble.gameObject.SetActive(false);

            if (itemData.isUnlocked())
            {
                // An owned item that is not worn offers Select; the worn item shows the Equip
                // button instead.
                if (itemData.id != SecurePrefs.GetString(EquippedKeys[kind]))
                {
                    buttonSelect.gameObject.SetActive(true);
                }
                else
                {
                    buttonEquip.gameObject.SetActive(true);
                }
            }
            else
            {
                panelBubble.gameObject.SetActive(true);
                panelBubbleBuy.gameObject.SetActive(false);
                panelBubbleMission.gameObject.SetActive(false);

                if (itemData.isMission())
                {
                    panelBubbleMission.gameObject.SetActive(true);

                    var missionData = MissionSet.Current.GetData(itemData.id);
                    textMission.text = MissionSet.Current.ToString(itemData.id);
                    // The progress text reads value/target, and the slider animates from 0 to
                    // their ratio.
                    textPercentage.text = missionData.value.Format() + "/" + missionData.target.Format();
                    sliderPercentage.value = 0f;
                    sliderPercentage.DOValue(missionData.value / missionData.target, 0.25f);
                }
                else
                {
                    buttonBuy.gameObject.SetActive(true);
                    panelBubbleBuy.gameObject.SetActive(true);
                    // Ad items show AD in place of a coin price.
                    textPrice.text = itemData.unlockType == CosmeticsBase.UnlockedType.Ad ? "AD" : itemData.price.Format();
                }
            }

            if (animate)
            {
                // All four are reset and popped, inactive ones included, so whichever one the
                // branch above enabled animates.
                RectTransform[] panels = { buttonSelect, buttonEquip, buttonBuy, panelBubble };
                CanvasGroup[] canvasGroups = { canvasGroupButtonSelect, canvasGroupButtonEquip, canvasGroupButtonBuy, canvasGroupBubble };

                for (int i = 0; i < panels.Length; i++)
                {
                    panels[i].transform.DOKill(false);
                    panels[i].transform.localScale = Vector3.one * 0.5f;
                    panels[i].transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack);
                    canvasGroups[i].DOFade(1f, 0.25f);
                }
            }
        }

        private void UpdateIconNew(bool show, bool force)
        {
            iconNew.transform.DOKill(false);

            // Zero duration makes the show or hide instant.
            float duration = force ? 0 : 0.1f;

            if (show)
            {
                iconNew.transform.localScale = Vector3.zero;
                iconNew.transform.DOScale(1f, duration).SetEase(Ease.OutBack);
            }
            else
            {
                // Hiding scales down from the current size, so an already hidden icon stays at
                // zero.
                iconNew.transform.DOScale(0f, duration).SetEase(Ease.InBack);
            }
        }

        // Puts an item of any kind on the preview player.
        private void Dress(string id)
        {
            // The id's own type picks the updater, so an id of any kind dresses the right part;
            // other types are ignored.
            switch (Cosmetics.GetType(id))
            {
                case Cosmetics.CosmeticType.Cosmetics:
                    playerMesh.UpdateMesh(id);
                    break;

                case Cosmetics.CosmeticType.Faces:
                    playerFace.UpdateFace(id);
                    break;

                case Cosmetics.CosmeticType.Circle:
                    playerCircleRadius.UpdateColor(id);
                    break;
            }
        }

        public void NextItem()
        {
            itemIndex++;

            // Wraps to the start: with 3 items, index 2 advances to 3 and resets to 0.
            if (itemIndex >= allItems.Count)
            {
                itemIndex = 0;
            }

            UpdateItemUI(true);
            UpdateButtonAndBubbleUI(true);
        }

        public void PreviousItem()
        {
            itemIndex--;

            // Wraps to the end: from index 0 it goes to -1 and then to Count - 1.
            if (itemIndex < 0)
            {
                itemIndex = allItems.Count - 1;
            }

            UpdateItemUI(true);
            UpdateButtonAndBubbleUI(true);
        }

        public void BuyItem()
        {
            CosmeticsBase itemData = allItems[itemIndex];

            // An owned item is never charged again.
            if (itemData.isUnlocked())
            {
                return;
            }

            if (itemData.unlockType == CosmeticsBase.UnlockedType.Ad)
            {
                // The ad result arrives later in the callback. On success the watch-ads mission
                // counts up, the item unlocks, and EquipItem wears whatever item is current at
                // that time.
                Singleton<AppController>.Instance.DisableInputIfRewardedAvailable();

                Singleton<AlbezaController>.Instance.ShowRewardedAd((bool success) =>
                {
                    if (success)
                    {
                        Singleton<AppController>.Instance.IncrementWatchAdsMission();

                        AppController.UnlockItem(itemData.id);
                        EquipItem();
                    }
                }, "Cosmetics");
            }
            else if (itemData.unlockType == CosmeticsBase.UnlockedType.Coin)
            {
                // With a price of 100 and 80 coins, the shop opens and nothing changes; with 120
                // coins, 100 are taken before the unlock.
                if (UserData.Coins >= itemData.price)
                {
                    UserData.AddCoins(-itemData.price);
                    AppController.UnlockItem(itemData.id);
                    EquipItem();
                }
                else
                {
                    Singleton<AppController>.Instance.OpenShop();
                }
            }
        }

        public void EquipItem()
        {
            CosmeticsBase itemData = allItems[itemIndex];

            if (!itemData.isUnlocked())
            {
                return;
            }

            // Equipping clears the item's new flag and saves it as this kind's worn id, which
            // SelectKind and the button state read back.
            SecurePrefs.SetBool(Global.UserOwnedNewAndNotEquipped + itemData.id, false);
            SecurePrefs.SetString(EquippedKeys[kind], itemData.id);

            // The name is not re-popped, but the buttons animate as Select turns into Equip.
            UpdateItemUI(false);
            UpdateButtonAndBubbleUI(true);
        }

        public void Back()
        {
            Singleton<AlbezaController>.Instance.DisableInput();

            // The intro's full length is read before rewinding, to time the hand-back.
            float duration = animationSequence.Duration(true);
            animationSequence.SmoothRewind();

            // These parts are not in the intro sequence, so each visible one is shrunk separately.
            Transform[] parts = { panelBubble, buttonSelect, buttonBuy, buttonEquip, iconNew.transform, textItemName.transform };

            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i].localScale.x > 0f)
                {
                    parts[i].DOKill(false);
                    parts[i].DOScale(0f, 0.25f).SetEase(Ease.InBack);
                }
            }

            // A throwaway float tweened from duration to 0 over duration serves as a timer. When
            // it ends, the rewound intro is done, input returns, the additive scene is popped and
            // the menu shows its interface again.
            DOTween.To(() => duration, x => duration = x, 0f, duration).OnComplete(() =>
            {
                Singleton<AlbezaController>.Instance.EnableInput();
                Singleton<AdditiveSceneManager>.Instance.Back();
                SceneSingleton<MenuController>.Instance.ShowUserInterface();
            });
        }
    }
}
