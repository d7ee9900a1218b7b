// Stand-in for the AppsFlyer plugin's message receiver (global namespace): the in-app validation messages named in
// AppsFlyer.createValidateInAppListener land here and are logged; the stand-in never sends any.
using UnityEngine;

public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
    public void onInAppBillingSuccess(string message) { Debug.Log("AppsFlyer: in-app billing validated"); }

    public void onInAppBillingFailure(string error) { Debug.Log("AppsFlyer: in-app billing failed: " + error); }
}
