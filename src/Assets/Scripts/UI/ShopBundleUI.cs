/*
 * Fills a shop bundle card from a ShopBundle: coin amount, name, image and the store price from
 * IAPManager. For limited bundles, Update rewrites the status text with a countdown every frame.
 */
using System.Text;

using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Five;

namespace Follower
{
	public class ShopBundleUI : MonoBehaviour
	{
		string shopBundleId;
		public ShopBundle shopBundle;

		public RectTransform itself;
		public TextMeshProUGUI textBundleName;
		public RectTransform bundleInformationContainer;
		public Image imageBundle;
		public TextMeshProUGUI textCoin;
		public TextMeshProUGUI textStatus;
		public TextMeshProUGUI textPricePrevious;
		public TextMeshProUGUI textPriceCurrent;
		public GameObject particle;

		private float priceCurrent;
		private ShopItem[] shopItems;

		public void Initialize(ShopBundle bundle)
		{
			shopBundleId = bundle.id;
			shopBundle = bundle;

			// The coin offset is added to the label's current position, so each call shifts it
			// again. Bundles without coins hide the label instead.
			if (shopBundle.coinValue > 0)
			{
				textCoin.text = bundle.coinValue.Format();
				var coinTransform = textCoin.rectTransform;
				coinTransform.localPosition = coinTransform.localPosition + bundle.textCoinOffset;
			}
			else
			{
				textCoin.gameObject.SetActive(false);
			}

			textStatus.text = Shop.IsBundleLimited(shopBundle) ? "0d 0m 0s" : "SAVE 40%";
			textBundleName.text = bundle.name;
			imageBundle.sprite = bundle.sprite;
			textPriceCurrent.text = IAPManager.Instance.GetProductCompletePrice(AppController.IapId(bundle.id));
		}

		void Update()
		{
			if (shopBundle == null)
			{
				return;
			}

			// Only limited bundles get a countdown; others keep the status text set in Initialize.
			if (Shop.IsBundleLimited(shopBundle))
			{
				var limitedDuration = ((ShopBundleLimited)shopBundle).GetLimitedDuration();
				var durationText = new StringBuilder();
				// Remaining time is cut to whole seconds and clamped at zero, so an expired offer
				// reads 0H 0M 0S.
				long duration = System.Convert.ToInt64(Mathf.Max(0, limitedDuration.Ticks / System.TimeSpan.TicksPerSecond));
				long days = duration / (24 * 3600);
				long hours = duration / 3600 % 24;
				long minutes = duration % 3600 / 60;
				long seconds = duration % 60;

				// With at least a day left, seconds are dropped: 93784 seconds shows as 1D 2H 3M,
				// while 7384 shows as 2H 3M 4S.
				if (days > 0)
				{
					durationText.Append(days);
					durationText.Append("D ");
					durationText.Append(hours);
					durationText.Append("H ");
					durationText.Append(minutes);
					durationText.Append("M");
				}
				else
				{
					durationText.Append(hours);
					durationText.Append("H ");
					durationText.Append(minutes);
					durationText.Append("M ");
					durationText.Append(seconds);
					durationText.Append("S");
				}

				textStatus.text = durationText.ToString();
			}
		}
	}
}
