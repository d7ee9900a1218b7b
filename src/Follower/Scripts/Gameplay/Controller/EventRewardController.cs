/*
 * Shows a reward screen for the active events. The player can step through the cosmetic reward of
 * each sub-event, see mission progress, and then start a game or leave. ShowCoroutine collects the
 * sub-events of all active events into allSubEvents and picks a starting index. It then hides the
 * UI elements, saves each player mesh's idle settings, position and scale, and plays one shared
 * intro sequence while input is disabled. UpdateEventUI shows the entry at eventIndex, and
 * NextReward and PreviousReward move that index with wrap-around. Back plays the same sequence in
 * reverse and, after a timer as long as that sequence, re-enables input and leaves the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Five;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

namespace Follower
{
    public class EventRewardController : SceneSingleton<EventRewardController>
    {
        /// <summary>
        /// Per-mesh copy of the idle animation settings. It is taken when the screen opens and
        /// written back in AnimatePlayers once a mesh's drop-in move ends.
        /// </summary>
        struct IdleData
        {
            public float minTimer;
            public float maxTimer;
            public float power;
        }

        public PlayerMeshUpdater[] playerMeshes;
        public PlayerFaceUpdater[] playerFaces;
        public PlayerRadiusDrawer playerCircleRadius;

        public CanvasGroup overlay;
        public RectTransform buttonBack;
        public CanvasGroup canvasGroupButtonBack;
        public RectTransform panelCoins;
        public CanvasGroup canvasGroupPanelCoins;
        public RectTransform buttonPreviousEvent;
        public CanvasGroup canvasGroupPreviousEvent;
        public RectTransform buttonNextEvent;
        public CanvasGroup canvasGroupNextEvent;

        public RectTransform panelBubble;
        public CanvasGroup canvasGroupBubble;
        public RectTransform panelBubbleMission;
		public RectTransform buttonCheckmark;
		public CanvasGroup canvasGroupCheckmark;

        public TextMeshProUGUI textComplete;
        public TextMeshProUGUI textEventTimer;

        public RectTransform buttonBuy;
        public CanvasGroup canvasGroupButtonBuy;
        public RectTransform buttonPlay;
        public CanvasGroup canvasGroupButtonPlay;
        public RawImage icon;
        public TextMeshProUGUI textPrice;
        public TextMeshProUGUI textMission;
        public TextMeshProUGUI textPercentage;
        public Slider sliderPercentage;

        /// <summary>
        /// Filled by ShowCoroutine; the public methods index these lists, so Show must run before
        /// any of them.
        /// </summary>
        List<EventController.EventData> allEvents = null;
        /// <summary>
        /// Sub-events of every active event, in event order. eventIndex points into this list.
        /// </summary>
        List<EventController.SubEventData> allSubEvents = null;
        /// <summary>
        /// This list and the three below share playerMeshes' indices, so entry i of each belongs to
        /// mesh i.
        /// </summary>
        List<FollowerIdleAnimationComponent> allPlayerIdleComponent = null;
        List<IdleData> originalIdleComponentValues = null;
        List<Vector3> allPlayerOriginalPos = null;
        List<Vector3> allPlayerOriginalScale = null;

        /// <summary>
        /// Height above a mesh's saved local position from which AnimatePlayers drops it back into
        /// place.
        /// </summary>
        float playerAnimationYOffset = 0.5f;
        /// <summary>
        /// Kept alive after it completes (SetAutoKill false) so Back can rewind it; OnDestroy kills
        /// it.
        /// </summary>
        Sequence animationSequence = null;
        int eventIndex = 0;

        /// <summary>
        /// Set by PlayEvent so that, when Back finishes, the loading scene is loaded instead of the
        /// menu interface.
        /// </summary>
        bool buttonPlayClicked = false;

        public void Show(string eventId)
        {
            StartCoroutine(ShowCoroutine(eventId));
        }

        IEnumerator ShowCoroutine(string eventId)
        {
            // Input stays off until the intro sequence has completed and is re-enabled at the end
            // of this coroutine.
            Albeza.AlbezaController.Instance.DisableInput();

            allEvents = EventController.GetAllEvents();
            allSubEvents = new List<EventController.SubEventData>();

            bool isEventIndexSet = false;

            for (int i = 0; i < allEvents.Count; i++)
            {
                var data = allEvents[i];
                if (!EventController.IsEventActive(data.id))
                    continue;

                for (int j = 0; j < data.subEvents.Length; j++)
                {
                    allSubEvents.Add(data.subEvents[j]);
                    // Starting index for the requested event. If the event has one sub-event, that
                    // one is used. Otherwise it is the first sub-event whose reward is still
                    // locked, or the last sub-event if all are unlocked. Example: with three
                    // sub-events where only the first is unlocked, j=0 is skipped and j=1 is
                    // chosen. If eventId matches no active event, eventIndex keeps its current
                    // value.
                    if (data.id == eventId && !isEventIndexSet)
                    {
                        if (data.subEvents.Length <= 1)
                        {
                            isEventIndexSet = true;
                            // Count is at least 1 after the Add above, so this is the index of the
                            // sub-event just added.
                            eventIndex = Mathf.Max(0, allSubEvents.Count - 1);
                        }
                        else if (!Cosmetics.IsUnlocked(data.subEvents[j].rewardId) || j == data.subEvents.Length - 1)
                        {
                            isEventIndexSet = true;
                            eventIndex = Mathf.Max(0, allSubEvents.Count - 1);
                        }
                    }
                }
            }

            // With at most one entry there is nothing to step to, so both arrow buttons are
            // hidden.
            if (allSubEvents.Count <= 1)
            {
                buttonPreviousEvent.gameObject.SetActive(false);
                buttonNextEvent.gameObject.SetActive(false);
            }

            // Fills in the current entry without tweens. This must come before the zeroing below,
            // because this call sets the scales to one. The second call, after the intro, animates
            // the players and the bubble in.
            UpdateEventUI(false);

            overlay.alpha = 0.0f;

            buttonBack.transform.localScale = Vector3.zero;
            canvasGroupButtonBack.alpha = 0.0f;

            panelCoins.transform.localScale = Vector3.zero;
            canvasGroupPanelCoins.alpha = 0.0f;

            buttonPreviousEvent.transform.localScale = Vector3.zero;
            canvasGroupPreviousEvent.alpha = 0.0f;

            buttonNextEvent.transform.localScale = Vector3.zero;
            canvasGroupNextEvent.alpha = 0.0f;

            buttonPlay.transform.localScale = Vector3.zero;
            canvasGroupButtonPlay.alpha = 0.0f;

            buttonBuy.transform.localScale = Vector3.zero;
            canvasGroupButtonBuy.alpha = 0.0f;

            panelBubble.transform.localScale = Vector3.zero;
            buttonBuy.transform.localScale = Vector3.zero;
            buttonPlay.transform.localScale = Vector3.zero;
            buttonCheckmark.transform.localScale = Vector3.zero;

            textComplete.transform.localScale = Vector3.zero;

            // Saved so the sequence can grow the circle from 0 back to its configured radius.
            float originalRadius = playerCircleRadius.radius;
            playerCircleRadius.radius = 0;

            allPlayerIdleComponent = new List<FollowerIdleAnimationComponent>(playerMeshes.Length);
            originalIdleComponentValues = new List<IdleData>(playerMeshes.Length);

            allPlayerOriginalPos = new List<Vector3>(playerMeshes.Length);
            allPlayerOriginalScale = new List<Vector3>(playerMeshes.Length);

            // For each mesh, record its idle values, local position and local scale, stop its idle
            // animation, and hide it at zero scale until AnimatePlayers brings it back.
            for (int i = 0; i < playerMeshes.Length; i++)
            {
                var mesh = playerMeshes[i];
                var idleComponent = playerMeshes[i].GetComponentInParent<FollowerIdleAnimationComponent>();

                originalIdleComponentValues.Add(new IdleData {

                    minTimer = idleComponent.minAnimationTimer,
                    maxTimer = idleComponent.maxAnimationTimer,
                    power = idleComponent.jumpPower

                });

                idleComponent.systemEnabled = false;

                allPlayerIdleComponent.Add(idleComponent);
                allPlayerOriginalPos.Add(mesh.transform.localPosition);
                allPlayerOriginalScale.Add(mesh.transform.localScale);

                mesh.transform.localScale = Vector3.zero;
            }

            animationSequence = DOTween.Sequence();

            animationSequence.SetAutoKill(false);

            // Timeline: the overlay fades in over 0 to 0.25s. The back button, coins panel and
            // previous and next buttons then start 0.05s apart, each scaling and fading over
            // 0.25s; each Join starts with the Insert before it. The circle radius grows from
            // 0.45s, so the sequence lasts 0.70s. OutBack briefly overshoots the target.
            animationSequence
                .Insert(0.00f, overlay.DOFade(1.0f, 0.25f))
                .Insert(0.25f, buttonBack.DOScale(1.0f, 0.25f).SetEase(Ease.OutBack))
                .Join(canvasGroupButtonBack.DOFade(1.0f, 0.25f))
                .Insert(0.30f, panelCoins.DOScale(1.0f, 0.25f).SetEase(Ease.OutBack))
                .Join(canvasGroupPanelCoins.DOFade(1.0f, 0.25f))
                .Insert(0.35f, buttonPreviousEvent.DOScale(1.0f, 0.25f).SetEase(Ease.OutBack))
                .Join(canvasGroupPreviousEvent.DOFade(1.0f, 0.25f))
                .Insert(0.40f, buttonNextEvent.DOScale(1.0f, 0.25f).SetEase(Ease.OutBack))
                .Join(canvasGroupNextEvent.DOFade(1.0f, 0.25f))
                .Insert(0.45f, DOTween.To(() => { return playerCircleRadius.radius; }, (x) => { playerCircleRadius.radius = x; }, originalRadius, 0.25f).SetEase(Ease.OutBack))
            ;

            yield return animationSequence.WaitForCompletion();

            UpdateEventUI(true);

            Albeza.AlbezaController.Instance.EnableInput();
        }

        protected override void OnDestroy()
        {
            animationSequence.Kill();
        }

        /// <summary>
        /// Shows the entry at eventIndex. Cosmetics are first reset to the defaults and then the
        /// reward id is applied. Each Update method ignores ids of other types, so only the slot
        /// that matches the reward changes. For a face reward, for example, the mesh and circle
        /// stay at their defaults.
        /// </summary>
        void UpdateEventUI(bool animate)
        {
            EventController.SubEventData data = allSubEvents[eventIndex];

            bool isUnlocked = Cosmetics.IsUnlocked(data.rewardId);

            // Locked rewards get a dark tint with RGB 0.3; unlocked rewards show at full white.
            icon.color = (isUnlocked) ? Color.white : Color.black + Color.white * 0.3f;

            ResetAllCosmetics();

            UpdatePlayerMesh(data.rewardId);
            UpdatePlayerCircle(data.rewardId);
            UpdatePlayerFace(data.rewardId);

            panelBubble.gameObject.SetActive(true);

            Mission.Data missionData = MissionSet.Current.GetData(data.rewardId);

            textMission.text = MissionSet.Current.ToString(data.rewardId);

            textPercentage.text = missionData.value.Format() + "/" + missionData.target.Format();

            sliderPercentage.value = 0;
            // The slider refills from 0 toward the ratio of progress to target each time an entry
            // is shown.
            sliderPercentage.DOValue(missionData.value / missionData.target, 0.25f);

            buttonBuy.gameObject.SetActive(false);
            buttonPlay.gameObject.SetActive(false);
            textComplete.gameObject.SetActive(false);
            buttonCheckmark.gameObject.SetActive(false);

            // A locked reward shows only the play button; an unlocked one shows the completion
            // text and the checkmark. The buy button stays hidden in both cases.
            if (isUnlocked == false)
            {
                buttonPlay.gameObject.SetActive(true);
            }
            else
            {
                textComplete.gameObject.SetActive(true);
                buttonCheckmark.gameObject.SetActive(true);
            }

            // Each element's running tweens are killed before it restarts from half scale. Without
            // this, fast Next and Previous clicks would leave competing scale tweens on the same
            // transform.
            if (animate)
            {
                AnimatePlayers();

                panelBubble.transform.DOKill();
                panelBubble.transform.localScale = Vector3.one * 0.5f;
                panelBubble.transform.DOScale(1.0f, 0.25f).SetEase(Ease.OutBack);
                canvasGroupBubble.DOFade(1.0f, 0.25f);

                textComplete.transform.DOKill();
                textComplete.transform.localScale = Vector3.one * 0.5f;
                textComplete.transform.DOScale(1.0f, 0.25f).SetEase(Ease.OutBack);
                textComplete.DOFade(1.0f, 0.25f);

                buttonCheckmark.transform.DOKill();
                buttonCheckmark.transform.localScale = Vector3.one * 0.5f;
                buttonCheckmark.transform.DOScale(1.0f, 0.25f).SetEase(Ease.OutBack);
                canvasGroupCheckmark.DOFade(1.0f, 0.25f);

                buttonBuy.transform.DOKill();
                buttonBuy.transform.localScale = Vector3.one * 0.5f;
                buttonBuy.transform.DOScale(1.0f, 0.25f).SetEase(Ease.OutBack);
                canvasGroupButtonBuy.DOFade(1.0f, 0.25f);

                buttonPlay.transform.DOKill();
                buttonPlay.transform.localScale = Vector3.one * 0.5f;
                buttonPlay.transform.DOScale(1.0f, 0.25f).SetEase(Ease.OutBack);
                canvasGroupButtonPlay.DOFade(1.0f, 0.25f);
            }
            else
            {
                // Without animation, every element snaps to full scale and opacity.
                panelBubble.transform.localScale = Vector3.one;
                canvasGroupBubble.alpha = 1;

                buttonCheckmark.transform.localScale = Vector3.one;
                canvasGroupCheckmark.alpha = 1;

                textComplete.transform.localScale = Vector3.one;
                textComplete.alpha = 1;

                buttonBuy.transform.localScale = Vector3.one;
                canvasGroupButtonBuy.alpha = 1;

                buttonPlay.transform.localScale = Vector3.one;
                canvasGroupButtonPlay.alpha = 1;
            }
        }

        /// <summary>
        /// Puts the default mesh, face and circle back so that a reward from an earlier entry does
        /// not remain on a slot the current reward does not cover.
        /// </summary>
        void ResetAllCosmetics()
        {
            string cosmeticId = "cosmetic_1";
            string faceId = "face_1";
            string circleId = "circle_1";

            UpdatePlayerMesh(cosmeticId);
            UpdatePlayerFace(faceId);
            UpdatePlayerCircle(circleId);
        }

        void UpdatePlayerMesh(string id)
        {
            // Only ids of the mesh cosmetic type are applied; any other type leaves the meshes
            // unchanged.
            if (Cosmetics.GetType(id) != Cosmetics.CosmeticType.Cosmetics)
                return;

            for (int i = 0; i < playerMeshes.Length; i++)
            {
                playerMeshes[i].UpdateMesh(id);
            }
        }

        void UpdatePlayerCircle(string id)
        {
            if (Cosmetics.GetType(id) != Cosmetics.CosmeticType.Circle)
                return;

            playerCircleRadius.UpdateColor(id);
        }

        void UpdatePlayerFace(string id)
        {
            if (Cosmetics.GetType(id) != Cosmetics.CosmeticType.Faces)
                return;

            for (int i = 0; i < playerFaces.Length; i++)
            {
                playerFaces[i].UpdateFace(id);
            }
        }

        /// <summary>
        /// Each mesh restarts playerAnimationYOffset above its saved position, at its saved scale,
        /// and moves down over 0.25s. Its idle values are restored and idle is re-enabled only when
        /// that move completes. DOComplete first finishes any running move, so its callback runs
        /// before the new start position is set.
        /// </summary>
        void AnimatePlayers()
        {
            for (int i = 0; i < playerMeshes.Length; i++)
            {
                var mesh = playerMeshes[i];

                mesh.transform.DOComplete();

                allPlayerIdleComponent[i].systemEnabled = false;

                mesh.transform.localPosition = allPlayerOriginalPos[i] + Vector3.up * playerAnimationYOffset;
                mesh.transform.localScale = Vector3.zero;

                // A per-iteration copy for the callback. The for loop's i is one shared variable,
                // so the lambda would otherwise see its final value.
                int playerIndex = i;

                mesh.transform.localScale = allPlayerOriginalScale[i];

                mesh.transform.DOLocalMove(allPlayerOriginalPos[i], 0.25f)
                    .OnComplete(() =>
                    {
                        var idleComponent = allPlayerIdleComponent[playerIndex];
                        var data = originalIdleComponentValues[playerIndex];

                        idleComponent.minAnimationTimer = data.minTimer;
                        idleComponent.maxAnimationTimer = data.maxTimer;
                        idleComponent.jumpPower = data.power;
                        idleComponent.systemEnabled = true;
                    });
            }
        }

        public void NextReward()
        {
            // Wraps forward: with 3 entries, index 2 becomes 0.
            eventIndex++;

            if (eventIndex >= allSubEvents.Count)
                eventIndex = 0;

            UpdateEventUI(true);
        }

        public void PreviousReward()
        {
            eventIndex--;

            // Wraps backward: with 3 entries, index 0 becomes 2.
            if (eventIndex < 0)
                eventIndex = allSubEvents.Count - 1;

            UpdateEventUI(true);
        }

        public void BuyReward()
        {
            EventController.SubEventData data = allSubEvents[eventIndex];

            // On Success the entry is redrawn without animation so the new unlock state shows. Any
            // other result leaves the screen unchanged.
            IAPManager.Instance.Purchase(AppController.IapId(data.iapId), (result) =>
            {
                if (result == IAPManager.PurchaseResult.Success)
                {
                    UpdateEventUI(false);
                }
            });
        }

        public void PlayEvent()
        {
            EventController.SubEventData data = allSubEvents[eventIndex];

            // Stores the first eligible game mode as an int, if the sub-event lists any; otherwise
            // the stored mode is left as it is.
            if (data.eligibleGameModes.Length > 0)
                SecurePrefs.SetInt("user_game_mode", (int)data.eligibleGameModes[0]);

            buttonPlayClicked = true;

            Back();
        }

        public void Back()
        {
            Albeza.AlbezaController.Instance.DisableInput();

            // Read before the rewind starts, so the timer below lasts as long as the intro.
            float duration = animationSequence.Duration();

            // Plays the intro backwards, fading the overlay and shrinking the buttons and coins
            // panel in reverse order.
            animationSequence.SmoothRewind();

            for (int i = 0; i < allPlayerIdleComponent.Count; i++)
            {
                var idleComponent = allPlayerIdleComponent[i];

                idleComponent.systemEnabled = false;
            }

            for (int i = 0; i < playerMeshes.Length; i++)
            {
                playerMeshes[i].transform.DOScale(0.0f, 0.25f).SetDelay(0.05f).SetEase(Ease.InBack);
            }

            // Only elements that are currently visible (x scale above 0) have their tweens killed
            // and shrink out; the others are left alone.
            if (panelBubble.transform.localScale.x > 0)
            {
                panelBubble.transform.DOKill();
                panelBubble.transform.DOScale(0.0f, 0.25f).SetEase(Ease.InBack);
                canvasGroupBubble.DOFade(0.0f, 0.25f);
            }

            if (buttonPlay.transform.localScale.x > 0)
            {
                buttonPlay.transform.DOKill();
                buttonPlay.transform.DOScale(0.0f, 0.25f).SetEase(Ease.InBack);
                canvasGroupButtonPlay.DOFade(0.0f, 0.25f);
            }

            if (buttonBuy.transform.localScale.x > 0)
            {
                buttonBuy.transform.DOKill();
                buttonBuy.transform.DOScale(0.0f, 0.25f).SetEase(Ease.InBack);
                canvasGroupButtonBuy.DOFade(0.0f, 0.25f);
            }

            if (textComplete.transform.localScale.x > 0)
            {
                textComplete.transform.DOKill();
                textComplete.transform.DOScale(0.0f, 0.25f).SetEase(Ease.InBack);
            }

            if (buttonCheckmark.transform.localScale.x > 0)
            {
                buttonCheckmark.transform.DOKill();
                buttonCheckmark.transform.DOScale(0.0f, 0.25f).SetEase(Ease.InBack);
                canvasGroupCheckmark.DOFade(0.0f, 0.25f);
            }

            // Used only as a timer. It tweens a local value from duration to 0 over duration
            // seconds, so with the 0.70s intro the callback runs after 0.70s. The callback
            // restores input, leaves the additive scene, and then either loads the game or shows
            // the menu interface.
            DOTween.To(() => { return duration; }, (x) => { duration = x; }, 0.0f, duration)
             .OnComplete(() =>
             {
                 Albeza.AlbezaController.Instance.EnableInput();

                 AdditiveSceneManager.Instance.Back();

                 if(buttonPlayClicked)
                     MenuController.Instance.LoadLoadingScene();
                 else 
                     MenuController.Instance.ShowUserInterface();
             });
        }
    }
}
