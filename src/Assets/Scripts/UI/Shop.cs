/*
 * Holds two fixed lists, coin packs and bundles, and looks items up by their shop id with a linear
 * search. GetCoin and GetBundle return null for an unknown id. The limited bundle sits in the
 * bundle list as a ShopBundleLimited, which IsBundleLimited tells apart by type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Follower
{
	// The shop's catalog: the coin packs and bundles sold in the store, by id.
	public static class Shop
	{
		/// <summary>
		/// These are shop ids. IapId turns them into store product ids, and IAPManager.Grant looks
		/// them up again by the shortened id.
		/// </summary>
		private static readonly List<ShopCoin> allCoins = new List<ShopCoin>
		{
			new ShopCoin { id = "coin.small",  amount = 1500 },
			new ShopCoin { id = "coin.medium", amount = 4000 },
			new ShopCoin { id = "coin.large",  amount = 10000 },
			new ShopCoin { id = "coin.huge",   amount = 25000 },
		};

		private static readonly List<ShopBundle> allBundles = new List<ShopBundle>
		{
			new ShopBundle { id = "bundle.starter",  name = "STARTER BUNDLE",  coinValue = 1000,  cosmetics = new[] { "cosmetic_26", "cosmetic_31" } },
			new ShopBundle { id = "bundle.star",     name = "STAR BUNDLE",     coinValue = 5000,  cosmetics = new[] { "cosmetic_28", "cosmetic_22" } },
			new ShopBundle { id = "bundle.legend",   name = "LEGEND BUNDLE",   coinValue = 10000, cosmetics = new[] { "cosmetic_17", "cosmetic_18" } },
			new ShopBundleLimited { id = "bundle.winter2018", name = "WINTER BUNDLE", coinValue = 2000, cosmetics = new[] { "cosmetic_41", "cosmetic_42", "cosmetic_43" },
				duration = TimeSpan.FromDays(3) },
		};

		public static ShopCoin GetCoin(string id)
		{
			return Find(allCoins, id);
		}

		public static ShopBundle GetBundle(string id)
		{
			return Find(allBundles, id);
		}

		public static bool IsBundleLimited(ShopBundle bundle)
		{
			// True only for the ShopBundleLimited entry in the bundle list.
			return bundle is ShopBundleLimited;
		}

		// The pictures are loaded the first time an item is asked for, from Resources/Shop/<id>.
		private static T Find<T>(List<T> items, string id) where T : ShopItem
		{
			for (int i = 0; i < items.Count; i++)
			{
				// The comparison is exact and case-sensitive, and the first match wins.
				if (items[i].id == id)
				{
					// If Resources.Load finds nothing, sprite stays null and the load is tried
					// again on the next lookup.
					if (items[i].sprite == null)
						items[i].sprite = Resources.Load<Sprite>("Shop/" + id);

					return items[i];
				}
			}

			return null;
		}
	}
}
