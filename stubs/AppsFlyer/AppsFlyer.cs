// Stand-in for the AppsFlyer Unity plugin (legacy v4, global namespace): every call is recorded in AppsFlyer.calls
// and written to the log; nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    // The calls made so far, as "name(arguments)".
    public static readonly List<string> calls = new List<string>();

    static AppsFlyer() { EngineLoop.OnReset.Add(calls.Clear); }

    static void Record(string call)
    {
        calls.Add(call);
        Debug.Log("AppsFlyer: " + call);
    }

    public static void setIsDebug(bool shouldEnable) { Record("setIsDebug(" + shouldEnable + ")"); }
    public static void setIsSandbox(bool isSandbox) { Record("setIsSandbox(" + isSandbox + ")"); }
    public static void setAppsFlyerKey(string key) { Record("setAppsFlyerKey(" + key + ")"); }
    public static void setAppID(string appleAppId) { Record("setAppID(" + appleAppId + ")"); }
    public static void init(string devKey) { Record("init(" + devKey + ")"); }

    public static void createValidateInAppListener(string aObject, string callbackMethod, string callbackFailedMethod)
    {
        Record("createValidateInAppListener(" + aObject + ", " + callbackMethod + ", " + callbackFailedMethod + ")");
    }
}
