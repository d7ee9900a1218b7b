// Stand-in for AppLovin MAX (global namespace MaxSdk, MaxSdkBase, MaxSdkCallbacks): InitializeSdk raises
// OnSdkInitializedEvent at once; a rewarded ad is always ready and showing it reports watched (received reward, then
// hidden) at once, or, when a test sets FailNextRewardedAd, that it failed to display; an interstitial is always ready
// and reports closed (hidden) at once. Nothing is shown.
using System;
using UnityEngine;

public abstract class MaxSdkBase
{
    public class SdkConfiguration { }
}

public class MaxSdk : MaxSdkBase
{
    static string sdkKey;

    /// <summary>Set by a test: the next rewarded ad fails to display.</summary>
    public static bool FailNextRewardedAd;

    public static void SetSdkKey(string sdkKey) { MaxSdk.sdkKey = sdkKey; }

    public static void InitializeSdk(string[] adUnitIds = null)
    {
        Debug.Log("Max: initialised");
        MaxSdkCallbacks.RaiseSdkInitialized(new SdkConfiguration());
    }

    /// <summary>
    /// This loads nothing and raises no load event, while MAX fetches an ad and reports it loaded
    /// or failed.
    /// </summary>
    public static void LoadRewardedAd(string adUnitIdentifier) { }

    public static bool IsRewardedAdReady(string adUnitIdentifier) { return true; }

    public static void ShowRewardedAd(string adUnitIdentifier)
    {
        if (FailNextRewardedAd)
        {
            FailNextRewardedAd = false;
            Debug.Log("Max: rewarded ad failed to display");
            MaxSdkCallbacks.RaiseRewardedAdFailedToDisplay(adUnitIdentifier, -1);
            return;
        }
        Debug.Log("Max: rewarded ad watched");
        MaxSdkCallbacks.RaiseRewardedAdReceivedReward(adUnitIdentifier);
        MaxSdkCallbacks.RaiseRewardedAdHidden(adUnitIdentifier);
    }

    public static void LoadInterstitial(string adUnitIdentifier) { }

    public static bool IsInterstitialReady(string adUnitIdentifier) { return true; }

    public static void ShowInterstitial(string adUnitIdentifier)
    {
        Debug.Log("Max: interstitial closed");
        MaxSdkCallbacks.RaiseInterstitialHidden(adUnitIdentifier);
    }
}

public static class MaxSdkCallbacks
{
    static MaxSdkCallbacks()
    {
        EngineLoop.OnReset.Add(() =>
        {
            OnSdkInitializedEvent = null;
            OnRewardedAdReceivedRewardEvent = null;
            OnRewardedAdHiddenEvent = null;
            OnRewardedAdFailedToDisplayEvent = null;
            MaxSdk.FailNextRewardedAd = false;
            OnInterstitialHiddenEvent = null;
        });
    }

    public static event Action<MaxSdkBase.SdkConfiguration> OnSdkInitializedEvent;
    public static event Action<string> OnRewardedAdReceivedRewardEvent;
    public static event Action<string> OnRewardedAdHiddenEvent;
    public static event Action<string, int> OnRewardedAdFailedToDisplayEvent;
    public static event Action<string> OnInterstitialHiddenEvent;

    internal static void RaiseSdkInitialized(MaxSdkBase.SdkConfiguration configuration) { OnSdkInitializedEvent?.Invoke(configuration); }
    internal static void RaiseRewardedAdReceivedReward(string adUnit) { OnRewardedAdReceivedRewardEvent?.Invoke(adUnit); }
    internal static void RaiseRewardedAdHidden(string adUnit) { OnRewardedAdHiddenEvent?.Invoke(adUnit); }
    internal static void RaiseRewardedAdFailedToDisplay(string adUnit, int errorCode) { OnRewardedAdFailedToDisplayEvent?.Invoke(adUnit, errorCode); }
    internal static void RaiseInterstitialHidden(string adUnit) { OnInterstitialHiddenEvent?.Invoke(adUnit); }
}
