/*
 * Shows a promo window for one shop bundle picked by id. Start fills in the name, sprite and price
 * and plays a punch-scale pop. Update keeps polling the purchase manager until it is ready, so a
 * price shown as loading gets replaced, and redraws a countdown every frame for limited bundles.
 * Purchase sends the bundle's purchase id and unloads the window's own scene only on an OK result.
 */
using System;
using System.Text;
using DG.Tweening;
using Five;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Follower
{
	public class BundlePromoController : SceneSingleton<BundlePromoController>
	{
		private void Start()
		{
			this.bundle = Shop.GetBundle(this.id);
			this.nameText.text = this.bundle.name;
			this.image.sprite = this.bundle.sprite;
			this.window.transform.DOPunchScale(Vector3.one * 0.15f, 0.2f, 10, 1f).SetEase(Ease.OutBack);
			this.isInitialized = IAPManager.Instance.IsInitialized;
			// While the purchase manager is not ready, a loading label stands in for the price,
			// and Update fills in the real price later.
			if (!this.isInitialized)
			{
				this.priceText.text = Localization.GetText("loading_ellipsis", null).ToUpper();
				return;
			}
			this.priceText.text = IAPManager.Instance.GetProductCompletePrice(AppController.IapId(this.id));
		}

		private void Update()
		{
			// Sets isInitialized only once, so the price is looked up a single time after the
			// manager becomes ready.
			if (!this.isInitialized && IAPManager.Instance.IsInitialized)
			{
				this.isInitialized = true;
				this.priceText.text = IAPManager.Instance.GetProductCompletePrice(AppController.IapId(this.id));
			}
			if (Shop.IsBundleLimited(this.bundle))
			{
				TimeSpan limitedDuration = ((ShopBundleLimited)this.bundle).GetLimitedDuration();
				StringBuilder stringBuilder = new StringBuilder();
				// The duration is turned into whole seconds and clamped at zero, so an expired
				// offer reads as zeros. For example, 90061 s gives 1D 1H 1M, and 3725 s gives 1H
				// 2M 5S.
				long totalSeconds = Convert.ToInt64(Mathf.Max(0f, (float)(limitedDuration.Ticks / TimeSpan.TicksPerSecond)));
				long days = totalSeconds / 86400L;
				long hours = totalSeconds / 3600L % 24L;
				long minutes = totalSeconds % 3600L / 60L;
				long seconds = totalSeconds % 60L;
				if (days > 0L)
				{
					stringBuilder.Append(days);
					stringBuilder.Append("D ");
					stringBuilder.Append(hours);
					stringBuilder.Append("H ");
					stringBuilder.Append(minutes);
					stringBuilder.Append("M");
				}
				else
				{
					stringBuilder.Append(hours);
					stringBuilder.Append("H ");
					stringBuilder.Append(minutes);
					stringBuilder.Append("M ");
					stringBuilder.Append(seconds);
					stringBuilder.Append("S");
				}
				this.timerText.text = stringBuilder.ToString();
			}
		}

		public void Close()
		{
			SceneManager.UnloadSceneAsync(this.sceneName);
		}

		public void Purchase()
		{
			IAPManager.Instance.Purchase(AppController.IapId(this.id), delegate(IAPManager.PurchaseResult result)
			{
				if (result == IAPManager.PurchaseResult.OK)
				{
					this.Close();
				}
			});
		}

		private ShopBundle bundle;

		private bool isInitialized;

		public RectTransform window;

		public TextMeshProUGUI timerText;

		public TextMeshProUGUI nameText;

		public Image image;

		public TextMeshProUGUI priceText;

		public string id;

		public string sceneName;
	}
}
