/*
 * Shows one coin pack from the shop. Initialize looks up the ShopCoin by id, shows its sprite and
 * formatted amount, and asks IAPManager for the price of the pack's IAP id.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Five;

namespace Follower
{
    public class ShopCoinUI : MonoBehaviour
    {
		public RectTransform itself;
		public TextMeshProUGUI textAmount;
		public TextMeshProUGUI textCost;
		public Image image;

		private string shopCoinId;
		private int amount;

		[HideInInspector]
		public ShopCoin shopCoin;

		public void Initialize(string shopCoinId)
		{
			this.shopCoinId = shopCoinId;
			shopCoin = Shop.GetCoin(shopCoinId);
			amount = shopCoin.amount;

			image.sprite = shopCoin.sprite;
			textAmount.text = amount.Format();
			textCost.text = IAPManager.Instance.GetProductCompletePrice(AppController.IapId(shopCoin.id));
		}
    }
}
