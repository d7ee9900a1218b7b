using UnityEngine;

namespace Follower
{
	// A bundle bought once from the store: coins and the IAP cosmetics it unlocks.
	public class ShopBundle : ShopItem
	{
		public string name;
		public long coinValue;
		public string[] cosmetics;
		public Vector3 textCoinOffset;
	}
}
