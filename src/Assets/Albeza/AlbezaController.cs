/*
 * Keeps the publisher-side state of the game in SecurePrefs under the albeza_ keys: GDPR answers,
 * audio and vibration switches, and the remove-ads flag. It drives MaxSdk rewarded ads and
 * interstitials. A show call parks the caller's callback in a field, and the field being non-null
 * marks an ad as on screen. The SDK's hidden or failed event clears the field, turns input back
 * on, loads the next ad and then calls the callback once. Only the surviving singleton subscribes
 * to the SDK events. Ads are first loaded from one of three places: the SDK-initialized event,
 * Start when the SDK is already launched, or the consent confirmation.
 */
using System;
using Five;
using Five.Module.Launcher;
using Follower;
using UnityEngine;

namespace Albeza
{
    // The publisher's services in one place: the input lock, the GDPR consents, the sound and vibration settings,
    // remove-ads and the MAX ads (rewarded and interstitial). Consents and settings are kept in SecurePrefs.
    public class AlbezaController : Singleton<AlbezaController>
    {
        // The store product (short id, see AppController.IapId) that removes the ads, and the flag its purchase sets.
        internal const string RemoveAdsProductId = "remove_ads";
        /// <summary>
        /// HasRemoveAds reads this flag, and while it is set ShowInterstitialAd reports success
        /// without calling the SDK.
        /// </summary>
        internal const string KeyRemoveAds = "albeza_remove_ads";

        /// <summary>
        /// IsAllowedToPreloadAds reads this flag; ConfirmGDPRConsent sets it after the two answers
        /// below.
        /// </summary>
        private const string KeyGDPRConfirmed = "albeza_gdpr_confirmed";
        private const string KeyAnalyticsConsent = "albeza_analytics_consent";
        private const string KeyAdsConsent = "albeza_ads_consent";
        private const string KeyMusicMuted = "albeza_music_muted";
        private const string KeySFXMuted = "albeza_sfx_muted";
        /// <summary>
        /// Stored inverted: the key holds "disabled", and IsVibrationEnabled negates it when read.
        /// </summary>
        private const string KeyVibrationDisabled = "albeza_vibration_disabled";

        private const string RewardedAdUnitId = "follower_rewarded";
        private const string InterstitialAdUnitId = "follower_interstitial";

        /// <summary>
        /// The ad paths end by setting this back to true: the interstitial's early returns and both
        /// hidden handlers.
        /// </summary>
        private bool isInputEnabled = true;
        private bool isSubscribed;

        /// <summary>
        /// While non-null, a rewarded ad is on screen. IsRewardedAdAvailable turns false meanwhile,
        /// so a second ShowRewardedAd gets onDone(false) at once.
        /// </summary>
        private Action<bool> onRewardedAdDone;
        /// <summary>
        /// Reset on every show and set by the reward event. OnRewardedAdHidden passes it to the
        /// callback, so an ad closed before the reward event gives false.
        /// </summary>
        private bool isRewardEarned;
        private Action<bool> onInterstitialAdDone;

        // True once the controller is awake (PanelCrossPromo asks before touching Instance).
        public static bool IsReady
        {
            // Singleton.Instance stays null until Awake, so this is false during the first scene's
            // earlier Awakes.
            get { return Instance != null; }
        }

        #region Input

        public bool IsInputEnabled
        {
            get { return isInputEnabled; }
        }

        public void DisableInput()
        {
            isInputEnabled = false;
        }

        public void EnableInput()
        {
            isInputEnabled = true;
        }

        #endregion

        #region GDPR

        // The game is published in the EU.
        public bool IsGDPRApplicable
        {
            get { return true; }
        }

        public bool IsGDPRConsentConfirmed
        {
            get { return SecurePrefs.GetBool(KeyGDPRConfirmed); }
        }

        public bool AnalyticsConsent
        {
            get { return SecurePrefs.GetBool(KeyAnalyticsConsent); }
        }

        public bool AdsConsent
        {
            get { return SecurePrefs.GetBool(KeyAdsConsent); }
        }

        /// <summary>
        /// The answers are written before the confirmed flag, so IsAllowedToPreloadAds never turns
        /// true while the answers are missing. Ads are loaded here only when the SDK is already
        /// launched; otherwise OnSdkInitialized loads them later.
        /// </summary>
        public void ConfirmGDPRConsent(bool analytics, bool ads)
        {
            SecurePrefs.SetBool(KeyAnalyticsConsent, analytics);
            SecurePrefs.SetBool(KeyAdsConsent, ads);
            SecurePrefs.SetBool(KeyGDPRConfirmed, true);
            SaveProgress();

            Debug.Log("AlbezaController: GDPR consent confirmed (analytics " + analytics + ", ads " + ads + ")");

            if (MaxLauncher.IsLaunched)
                LoadAds();
        }

        #endregion

        #region Sound and vibration

        public bool IsMuted
        {
            get { return SecurePrefs.GetBool(KeyMusicMuted); }
        }

        public bool IsSFXMuted
        {
            get { return SecurePrefs.GetBool(KeySFXMuted); }
        }

        public bool IsVibrationEnabled
        {
            get { return !SecurePrefs.GetBool(KeyVibrationDisabled); }
        }

        public void ToggleMuteMusic()
        {
            // Reads the current state through IsMuted and stores its opposite. ApplyAudioSettings
            // then pushes both switches to the AudioManager, and SaveProgress flushes PlayerPrefs.
            SecurePrefs.SetBool(KeyMusicMuted, !IsMuted);
            ApplyAudioSettings();
            SaveProgress();
        }

        public void ToggleMuteSFX()
        {
            SecurePrefs.SetBool(KeySFXMuted, !IsSFXMuted);
            ApplyAudioSettings();
            SaveProgress();
        }

        public void ToggleVibration()
        {
            // Writing the current enabled value as the disabled flag flips it: enabled (true)
            // stores disabled = true, and the next call stores false again.
            SecurePrefs.SetBool(KeyVibrationDisabled, IsVibrationEnabled);
            SaveProgress();
        }

        public void TriggerTaptic(float intensity)
        {
            if (!IsVibrationEnabled)
                return;

            // There is no device to vibrate: the taptic is only reported.
            Debug.Log("AlbezaController: taptic " + intensity);
        }

        /// <summary>
        /// Returns quietly when no AudioManager exists yet; Start and every toggle call this again,
        /// so the settings catch up once one is awake.
        /// </summary>
        private void ApplyAudioSettings()
        {
            AudioManager audioManager = Singleton<AudioManager>.Instance;
            if (audioManager == null)
                return;

            if (IsMuted)
                audioManager.MuteMusic();
            else
                audioManager.UnmuteMusic();

            if (IsSFXMuted)
                audioManager.MuteSFX();
            else
                audioManager.UnmuteSFX();
        }

        #endregion

        #region Ads

        public bool HasRemoveAds
        {
            get { return SecurePrefs.GetBool(KeyRemoveAds); }
        }

        public string RemoveAdsPrice
        {
            // Needs IAPManager.Instance to exist; the short id goes through AppController.IapId to
            // become the store product id.
            get { return IAPManager.Instance.GetProductCompletePrice(AppController.IapId(RemoveAdsProductId)); }
        }

        // Ads (and the cross-promo) may be loaded once the player has answered the GDPR consent.
        public bool IsAllowedToPreloadAds
        {
            // IsGDPRApplicable is constant true, so this currently equals IsGDPRConsentConfirmed.
            get { return !IsGDPRApplicable || IsGDPRConsentConfirmed; }
        }

        public bool IsRewardedAdAvailable
        {
            // All three must hold: the SDK launched, no rewarded ad already in flight, and the SDK
            // reporting one loaded for this unit.
            get { return MaxLauncher.IsLaunched && onRewardedAdDone == null && MaxSdk.IsRewardedAdReady(RewardedAdUnitId); }
        }

        // Shows a rewarded ad; onDone(true) once it was watched to the end, onDone(false) if none could be shown
        // or it was closed early. The input is enabled again when the ad closes.
        public void ShowRewardedAd(Action<bool> onDone, string placement)
        {
            if (!IsRewardedAdAvailable)
            {
                Debug.Log("AlbezaController: no rewarded ad available (" + placement + ")");
                if (onDone != null)
                    onDone(false);
                return;
            }

            // A null onDone is replaced by a no-op so the field is still non-null and still marks
            // the ad as in flight.
            onRewardedAdDone = onDone ?? (success => { });
            isRewardEarned = false;

            Debug.Log("AlbezaController: rewarded ad (" + placement + ")");
            MaxSdk.ShowRewardedAd(RewardedAdUnitId);
        }

        // Shows an interstitial; onDone(true) once it was closed, at once with Remove Ads, onDone(false) if none
        // could be shown.
        public void ShowInterstitialAd(Action<bool> onDone)
        {
            // With Remove Ads the interstitial counts as shown: input comes back and onDone(true)
            // runs synchronously.
            if (HasRemoveAds)
            {
                EnableInput();
                if (onDone != null)
                    onDone(true);
                return;
            }

            // Same guards as the rewarded path: the SDK not launched, an interstitial already
            // showing, or none loaded all give onDone(false) after input is re-enabled.
            if (!MaxLauncher.IsLaunched || onInterstitialAdDone != null || !MaxSdk.IsInterstitialReady(InterstitialAdUnitId))
            {
                Debug.Log("AlbezaController: no interstitial available");
                EnableInput();
                if (onDone != null)
                    onDone(false);
                return;
            }

            onInterstitialAdDone = onDone ?? (success => { });

            Debug.Log("AlbezaController: interstitial");
            MaxSdk.ShowInterstitial(InterstitialAdUnitId);
        }

        private void LoadAds()
        {
            MaxSdk.LoadRewardedAd(RewardedAdUnitId);
            MaxSdk.LoadInterstitial(InterstitialAdUnitId);
        }

        private void OnSdkInitialized(MaxSdkBase.SdkConfiguration configuration)
        {
            LoadAds();
        }

        private void OnRewardedAdReceivedReward(string adUnitId)
        {
            isRewardEarned = true;
        }

        /// <summary>
        /// The field is cleared before the callback runs, so a callback that immediately asks for
        /// another rewarded ad sees it as available again.
        /// </summary>
        private void OnRewardedAdHidden(string adUnitId)
        {
            EnableInput();
            MaxSdk.LoadRewardedAd(RewardedAdUnitId);

            Action<bool> done = onRewardedAdDone;
            onRewardedAdDone = null;

            if (done != null)
                done(isRewardEarned);
        }

        // An ad that could not be shown ends as one closed unwatched.
        private void OnRewardedAdFailedToDisplay(string adUnitId, int errorCode)
        {
            // Passes through the hidden path, so input returns, a new ad loads, and the callback
            // gets isRewardEarned, normally false here.
            OnRewardedAdHidden(adUnitId);
        }

        private void OnInterstitialHidden(string adUnitId)
        {
            EnableInput();
            MaxSdk.LoadInterstitial(InterstitialAdUnitId);

            Action<bool> done = onInterstitialAdDone;
            onInterstitialAdDone = null;

            // An interstitial has no reward to earn, so closing it always reports true.
            if (done != null)
                done(true);
        }

        #endregion

        public void SaveProgress()
        {
            // Flushes PlayerPrefs to disk; each setting change and the consent confirmation call
            // it right after writing.
            PlayerPrefs.Save();
        }

        protected override void Awake()
        {
            base.Awake();

            // A duplicate has already been destroyed by base.Awake. It returns before subscribing,
            // and with isSubscribed still false its OnDestroy skips the unsubscribing too.
            if (Instance != this)
                return;

            MaxSdkCallbacks.OnSdkInitializedEvent += OnSdkInitialized;
            MaxSdkCallbacks.OnRewardedAdReceivedRewardEvent += OnRewardedAdReceivedReward;
            MaxSdkCallbacks.OnRewardedAdHiddenEvent += OnRewardedAdHidden;
            MaxSdkCallbacks.OnRewardedAdFailedToDisplayEvent += OnRewardedAdFailedToDisplay;
            MaxSdkCallbacks.OnInterstitialHiddenEvent += OnInterstitialHidden;
            isSubscribed = true;
        }

        /// <summary>
        /// Runs after every Awake of the scene, so an AudioManager woken in the same frame already
        /// receives the saved mute states here.
        /// </summary>
        private void Start()
        {
            ApplyAudioSettings();

            // The SDK may have been started before this controller woke.
            if (MaxLauncher.IsLaunched)
                LoadAds();
        }

        private void OnDestroy()
        {
            if (!isSubscribed)
                return;

            MaxSdkCallbacks.OnSdkInitializedEvent -= OnSdkInitialized;
            MaxSdkCallbacks.OnRewardedAdReceivedRewardEvent -= OnRewardedAdReceivedReward;
            MaxSdkCallbacks.OnRewardedAdHiddenEvent -= OnRewardedAdHidden;
            MaxSdkCallbacks.OnRewardedAdFailedToDisplayEvent -= OnRewardedAdFailedToDisplay;
            MaxSdkCallbacks.OnInterstitialHiddenEvent -= OnInterstitialHidden;
            isSubscribed = false;
        }
    }
}
