/*
 * Drives the settings screen: the outer controller reads audio, vibration and purchase state from
 * AlbezaController, hands it to the nested UserInterface, and forwards each button press both to
 * the platform controller and to the matching on-screen toggle. UserInterface records each
 * element's resting position and scale once in Initialize, then Show and Hide build DOTween
 * sequences whose insert offsets accumulate into a returned duration. HideUserInterface waits that
 * long before its callback runs, so Back only switches scenes once the panel has animated out.
 * Which panels take part depends on whether remove-ads has been bought and whether GDPR applies.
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
    /// <summary>
    /// Scene singleton for the settings screen; the Start, toggle and navigation methods below are
    /// the entry points, with UI buttons wired to the public ones.
    /// </summary>
    public class SettingsController : SceneSingleton<SettingsController>
    {
        [Serializable]
        public class UserInterface : BaseUserInterfacePanel
        {
            /// <summary>
            /// Base for every settings panel: self is the panel root that Show and Hide scale, and
            /// text is its label.
            /// </summary>
            [Serializable]
            public class Attribute
            {
                public RectTransform self;
                public RectTransform text;
            }

            [Serializable]
            public class Button
            {
                public RectTransform self;
            }

            /// <summary>
            /// Panel offering the remove-ads purchase; Initialize pushes the store price into its
            /// button label.
            /// </summary>
            [Serializable]
            public class Ads : Attribute
            {
                [Serializable]
                public class Button : UserInterface.Button
                {
                    [SerializeField]
                    private TextMeshProUGUI value;

                    /// <summary>
                    /// For example, a price string of "$1.99" produces the label "REMOVE ADS :
                    /// $1.99".
                    /// </summary>
                    public void Initialize(string price)
                    {
                        this.value.text = "REMOVE ADS : " + price;
                    }
                }

                public Button buttonRemoveAds;

                public void Initialize(string price)
                {
                    this.buttonRemoveAds.Initialize(price);
                }
            }

            /// <summary>
            /// Panel holding the three on/off switches for sound effects, music and vibration.
            /// </summary>
            [Serializable]
            public class Sound : Attribute
            {
                [Serializable]
                public class Button : UserInterface.Button
                {
                    /// <summary>
                    /// Local copy of the switch state, set from the platform value in Initialize
                    /// and flipped by Toggle; it is never read back from AlbezaController
                    /// afterwards.
                    /// </summary>
                    private bool enabled = false;
                    public RectTransform text;
                    [SerializeField]
                    private TextMeshProUGUI value;
                    public Color colorEnabled = Color.green;
                    public Color colorDisabled = Color.red;

                    /// <summary>
                    /// Sets the stored state without flipping it and refreshes the label, so a
                    /// label shows the saved setting as soon as the screen opens.
                    /// </summary>
                    public void Initialize(bool enabled = false)
                    {
                        this.enabled = enabled;

                        this.UpdateValueText();
                    }

                    /// <summary>
                    /// Flips the stored state, repaints the label and returns the new value, e.g.
                    /// ON becomes OFF and false is returned.
                    /// </summary>
                    public bool Toggle()
                    {
                        this.enabled = !this.enabled;

                        this.UpdateValueText();

                        return this.enabled;
                    }

                    /// <summary>
                    /// Shows "ON" in colorEnabled or "OFF" in colorDisabled; these colours are
                    /// serialized, so the inspector can override the green and red defaults.
                    /// </summary>
                    public void UpdateValueText()
                    {
                        this.value.text = this.enabled ? "ON" : "OFF";
                        this.value.color = this.enabled ? this.colorEnabled : this.colorDisabled;
                    }
                }

                public Button buttonSFX;
                public Button buttonBGM;
                public Button buttonVibration;

                /// <summary>
                /// Each switch gets its own flag, and any flag left out defaults to OFF.
                /// </summary>
                public void Initialize(bool sfxEnabled = false, bool bgmEnabled = false, bool vibrationEnabled = false)
                {
                    this.buttonSFX.Initialize(sfxEnabled);
                    this.buttonBGM.Initialize(bgmEnabled);
                    this.buttonVibration.Initialize(vibrationEnabled);
                }
            }

            /// <summary>
            /// Links panel; it only holds button references, and no code in this file touches them.
            /// </summary>
            [Serializable]
            public class Social : Attribute
            {
                public Button buttonLikeFacebook;
                public Button buttonRatePlaystore;
                public Button buttonFeedback;
                public Button buttonFollowInstagram;
            }

            /// <summary>
            /// Save, load, restore-purchase and privacy buttons; Initialize hides all of them
            /// except privacy, which appears only when GDPR applies.
            /// </summary>
            [Serializable]
            public class Data : Attribute
            {
                public RectTransform top;
                public Button buttonSave;
                public Button buttonLoad;
                public Button buttonRestorePurchase;
                public Button buttonPrivacy;
            }

            public RectTransform backButton;

            [Header("Panel")]
            public Ads panelAds;
            public Sound panelSound;
            public Social panelSocial;
            public Data panelData;

            /// <summary>
            /// Resting transforms recorded in Initialize; Show animates back to them and Hide moves
            /// away from them.
            /// </summary>
            protected Vector3 originalPositionBackButton;
            protected Vector3 originalPositionPanelAds;
            protected Vector3 originalPositionPanelSound;
            protected Vector3 originalPositionSocial;
            protected Vector3 originalPositionData;
            protected Vector3 originalScalePanelAds;
            protected Vector3 originalScalePanelSound;
            protected Vector3 originalScalePanelSocial;
            protected Vector3 originalScalePanelData;

            /// <summary>
            /// base.Initialize runs first, and the initialized guard makes the capture below happen
            /// once, so a second call cannot record the already-hidden positions and scales as the
            /// resting ones.
            /// </summary>
            protected override void Initialize()
            {
                base.Initialize();

                if (this.initialized)
                    return;

                // Each value returned by these setters is kept as the target that Show later fades
                // or animates back to.
                this.originalColorBackground = this.background.SetToTransparent();
                this.originalPositionBackButton = this.backButton.SetToLeftAnchored();
                this.originalPositionPanelAds = this.panelAds.self.position;
                this.originalPositionPanelSound = this.panelSound.self.position;
                this.originalPositionSocial = this.panelSocial.self.position;
                this.originalPositionData = this.panelData.self.position;
                this.originalScalePanelAds = this.panelAds.self.SetToZeroScale();
                this.originalScalePanelSound = this.panelSound.self.SetToZeroScale();
                this.originalScalePanelSocial = this.panelSocial.self.SetToZeroScale();
                this.originalScalePanelData = this.panelData.self.SetToZeroScale();

                // When remove-ads is already owned, the ads panel stays inactive, and Show skips
                // both its tween and its offset.
                this.panelAds.self.gameObject.SetActive(!AlbezaController.Instance.HasRemoveAds);
                this.panelData.top.gameObject.SetActive(false);
                this.panelData.buttonSave.self.gameObject.SetActive(false);
                this.panelData.buttonLoad.self.gameObject.SetActive(false);
                this.panelData.buttonRestorePurchase.self.gameObject.SetActive(false);

                if (AlbezaController.Instance.IsGDPRApplicable)
                    this.panelData.buttonPrivacy.self.gameObject.SetActive(true);
                else
                    this.panelData.buttonPrivacy.self.gameObject.SetActive(false);

                this.initialized = true;
            }

            /// <summary>
            /// Fills the ads label and the three switches; SettingsController.Start calls it with
            /// the platform values before showing the panel.
            /// </summary>
            public void Initialize(string price, bool sfxEnabled = false, bool bgmEnabled = false, bool vibrationEnabled = false)
            {
                this.panelAds.Initialize(price);
                this.panelSound.Initialize(sfxEnabled, bgmEnabled, vibrationEnabled);
            }

            /// <summary>
            /// Elements are staggered by inserting each tween at a growing offset. With base.Show
            /// returning 0 and animationDuration 0.4: background at 0, back button at 0.4, ads at
            /// 0.5, sound at 0.7, data at 0.9, and 1.1 is returned; without the ads panel, sound
            /// starts at 0.5 and the result is 0.9.
            /// </summary>
            public override float Show()
            {
                float duration = base.Show();
                Sequence sequence = DOTween.Sequence();

                sequence.Insert(duration, this.background.gameObject.Show(this.background.DOFade(0.784313738f, this.animationDuration)));

                duration += this.animationDuration;
                sequence.Insert(duration, this.backButton.gameObject.Show(this.backButton.DOAnchorPos(this.originalPositionBackButton, this.animationDuration)));

                duration += (this.animationDuration / 4);

                if (!AlbezaController.Instance.HasRemoveAds)
                {
                    sequence.Insert(duration, this.panelAds.self.gameObject.Show(this.panelAds.self.DOScale(this.originalScalePanelAds, this.animationDuration)));
                    duration += (this.animationDuration / 2);
                }

                sequence.Insert(duration, this.panelSound.self.gameObject.Show(this.panelSound.self.DOScale(this.originalScalePanelSound, this.animationDuration)));
                duration += (this.animationDuration / 2);

                bool isFBLogin = false;

                bool isGDPRApplicable = AlbezaController.Instance.IsGDPRApplicable;

                // The data panel is activated and scaled in only when this condition holds;
                // otherwise it is deactivated and adds nothing to the duration.
                if (isFBLogin || isGDPRApplicable)
                {
                    this.panelData.self.gameObject.SetActive(true);
                    sequence.Insert(duration, this.panelData.self.gameObject.Show(this.panelData.self.DOScale(this.originalScalePanelData, this.animationDuration)));
                    duration += (this.animationDuration / 2);
                }
                else
                {
                    this.panelData.self.gameObject.SetActive(false);
                }

                // Caller-side coroutines wait this many seconds, so it needs to cover the
                // staggered offsets added above.
                return duration;
            }

            /// <summary>
            /// Ads and sound shrink together at the first offset, the data panel follows under the
            /// same condition Show uses, and then the back button slides two screen widths left
            /// before the background fades out.
            /// </summary>
            public override float Hide()
            {
                float duration = base.Hide();
                Sequence sequence = DOTween.Sequence();

                sequence.Insert(duration, this.panelAds.self.gameObject.Hide(this.panelAds.self.DOScale(0, this.animationDuration / 2)));
                sequence.Insert(duration, this.panelSound.self.gameObject.Hide(this.panelSound.self.DOScale(0, this.animationDuration / 2)));

                bool isFBLogin = false;

                bool isGDPRApplicable = AlbezaController.Instance.IsGDPRApplicable;

                if (isFBLogin || isGDPRApplicable)
                {
                    sequence.Insert(duration, this.panelData.self.gameObject.Hide(this.panelData.self.DOScale(0, this.animationDuration / 2)));
                    duration += (this.animationDuration / 2);
                }

                sequence.Insert(duration, this.backButton.gameObject.Hide(this.backButton.DOAnchorPos(this.originalPositionBackButton + Vector3.left * Screen.width * 2, this.animationDuration * 8)));
                duration += (this.animationDuration / 2);
                sequence.Insert(duration, this.background.gameObject.Hide(this.background.DOFade(0, this.animationDuration)));
                duration += this.animationDuration;

                return duration;
            }

            /// <summary>
            /// Used after a remove-ads purchase, so the panel disappears while the screen is still
            /// open.
            /// </summary>
            public void HideRemoveAds()
            {
                this.panelAds.self.gameObject.SetActive(false);
            }

            /// <summary>
            /// These toggles change only the on-screen label state; the matching platform call is
            /// made by the outer controller.
            /// </summary>
            public bool ToggleSFX()
            {
                return this.panelSound.buttonSFX.Toggle();
            }

            public bool ToggleBGM()
            {
                return this.panelSound.buttonBGM.Toggle();
            }

            public bool ToggleVibration()
            {
                return this.panelSound.buttonVibration.Toggle();
            }
        }

        public UserInterface userInterface;

        /// <summary>
        /// Audio state is stored as muted flags, so SFX and BGM are negated into enabled values,
        /// while vibration is stored as enabled and passed as is.
        /// </summary>
        private void Start()
        {
            bool isSFXEnabled = !AlbezaController.Instance.IsSFXMuted;
            bool isBGMEnabled = !AlbezaController.Instance.IsMuted;
            bool isVibrationEnabled = AlbezaController.Instance.IsVibrationEnabled;

            // Initialization has to come before ShowUserInterface so the labels already carry the
            // saved values while the panel animates in.
            this.InitializeUserInterface(AlbezaController.Instance.RemoveAdsPrice, isSFXEnabled, isBGMEnabled, isVibrationEnabled);
            this.ShowUserInterface();
        }

        public void InitializeUserInterface(string price, bool sfxEnabled = false, bool bgmEnabled = false, bool vibrationEnabled = false)
        {
            this.userInterface.Initialize(price, sfxEnabled, bgmEnabled, vibrationEnabled);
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
        /// Hide builds its sequence immediately and returns its length, so the wait matches the
        /// animation before callback(true) runs.
        /// </summary>
        IEnumerator HideUserInterfaceCoroutine(System.Action<bool> callback)
        {
            yield return new WaitForSeconds(this.userInterface.Hide());

            callback(true);
        }

        /// <summary>
        /// The platform setting and the on-screen switch are flipped separately, so they stay in
        /// step only while every change passes through these methods.
        /// </summary>
        public void ToggleSFX()
        {
            AlbezaController.Instance.ToggleMuteSFX();

            this.userInterface.ToggleSFX();
        }

        public void ToggleBGM()
        {
            AlbezaController.Instance.ToggleMuteMusic();

            this.userInterface.ToggleBGM();
        }

        public void ToggleVibration()
        {
            AlbezaController.Instance.ToggleVibration();

            this.userInterface.ToggleVibration();
        }

        /// <summary>
        /// The menu is shown and the additive scene is popped only after the hide animation ends;
        /// the callback ignores its bool.
        /// </summary>
        public void Back()
        {
            this.HideUserInterface((done)=>
            {
                MenuController.Instance.ShowUserInterface();

                AdditiveSceneManager.Instance.Back();
            });
        }

        public void HideRemoveAds()
        {
            this.userInterface.HideRemoveAds();
        }

        public void SaveProgress()
        {
            AppController.Instance.SaveToCloud();
        }

        /// <summary>
        /// Loading replaces current progress, so it waits for confirmation; Cancel does nothing and
        /// only closes the popup.
        /// </summary>
        public void LoadProgress()
        {
            MNPopup load = new MNPopup("Load", "Are you sure you want to load the last saved progress?");
            load.AddAction("Load", () =>
            {
                AppController.Instance.LoadFromCloud();
            });
            load.AddAction("Cancel", () =>
            {

            });
            load.Show();
        }

        public void ShowGDPR()
        {
            AppController.Instance.ShowGDPR();
        }
    }
}
