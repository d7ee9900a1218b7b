// Stand-in for the Facebook Unity SDK (Facebook.Unity): FB.Init initialises at once and calls back, ActivateApp is a
// no-op, and FB.Canvas.Pay answers every payment unpaid ("Payment declined") through its callback, at once.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
    }

    public interface IPayResult : IResult { }

    // The result handed to a FB.Canvas.Pay callback.
    class PayResult : IPayResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
    }

    public static class FB
    {
        static FB() { EngineLoop.OnReset.Add(() => IsInitialized = false); }

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// onHideUnity and authResponse are ignored, so the game is never hidden, whereas the
        /// Facebook SDK calls onHideUnity on the canvas when its dialogs cover the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            Debug.Log("Facebook: initialised");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { }

        public static class Canvas
        {
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null,
                int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null,
                FacebookDelegate<IPayResult> callback = null)
            {
                var error = string.IsNullOrEmpty(product) ? "The product is missing" : "Payment declined";
                var raw = MiniJSON.Json.Serialize(new Dictionary<string, object>
                {
                    { "error", error }, { "product", product ?? "" }, { "action", action }, { "quantity", quantity }
                });
                callback?.Invoke(new PayResult { Error = error, RawResult = raw });
            }
        }
    }
}
