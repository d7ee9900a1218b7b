using UnityEngine;

namespace Follower
{
    [RequireComponent(typeof(RectTransform))]
    public class PanelCrossPromo : MonoBehaviour
    {
        static bool initialized = false;
        static Rect lastRect;

        private RectTransform rectTransform;
        private bool localInitialized = false;

        public RectTransform frame;
        public RectTransform placeholder;

        private void Awake()
        {
            if (rectTransform == null)
                rectTransform = GetComponent<RectTransform>();

            frame.gameObject.SetActive(false);
            placeholder.gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            if (Albeza.AlbezaController.IsReady && Albeza.AlbezaController.Instance.HasRemoveAds)
            {
                this.gameObject.SetActive(false);
                return;
            }

            if (rectTransform == null)
                rectTransform = GetComponent<RectTransform>();
        }

        private void OnDisable()
        {
            if (initialized)
            {
                Albeza.UI.CrossPromo.Thumbnail.Hide();
                if (Albeza.AlbezaController.IsReady && Albeza.AlbezaController.Instance.IsAllowedToPreloadAds)
                    Albeza.UI.CrossPromo.Thumbnail.Refresh();
            }

            localInitialized = false;
        }

        private void Update()
        {
            if (transform.localScale.x == 0)
                return;

            if (Albeza.AlbezaController.IsReady)
            {
                if (Albeza.AlbezaController.Instance.HasRemoveAds)
                {
                    this.gameObject.SetActive(false);
                    return;
                }

                Rect rect = RectToScreenSpace();

                if (!initialized)
                {
                    bool shouldShow = true;

                    if (Albeza.AlbezaController.Instance.IsGDPRApplicable && !Albeza.AlbezaController.Instance.IsGDPRConsentConfirmed)
                        shouldShow = false;

                    if (!Albeza.AlbezaController.Instance.IsAllowedToPreloadAds)
                        shouldShow = false;

                    if (shouldShow)
                    {
                        Albeza.UI.CrossPromo.Thumbnail.Preload(false);
                        initialized = true;

                        ForceShow(rect);

                        Debug.Log("Cross Promo initialized");
                    }
                }

                if (initialized)
                {
                    if (rect.x != lastRect.x || rect.y != lastRect.y
                        || rect.width != lastRect.width || rect.height != lastRect.height || !localInitialized)
                    {
                        ForceShow(rect);
                        Debug.Log("Cross Promo adjusted");

                        localInitialized = true;
                    }
                }
            }
        }

        void ForceShow(Rect rect)
        {
            Albeza.UI.CrossPromo.Thumbnail.Show(rect.x / Screen.width, rect.y / Screen.height, rect.width / Screen.width, rect.height / Screen.height, -this.transform.rotation.eulerAngles.z);

#if UNITY_EDITOR
            Debug.Log("rectTransform = " + rect.ToString());
#endif

            lastRect = rect;
        }

        public Rect RectToScreenSpace()
        {
            var size = Vector2.Scale(rectTransform.rect.size, transform.lossyScale);
            var rect = new Rect(transform.position.x, Screen.height - transform.position.y, size.x, size.y);
            rect.x -= (rectTransform.pivot.x * size.x);
            rect.y -= ((1.0f - rectTransform.pivot.y) * size.y);
            return rect;
        }
    }
}
