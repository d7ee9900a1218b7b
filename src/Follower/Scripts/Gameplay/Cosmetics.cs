/*
 * Holds the static catalog of cosmetics, faces and circles. Init loads a colour palette texture,
 * builds the three public lists in a fixed order and indexes each by id in private dictionaries.
 * Init should run before any other member: until then the lists and palette are null and the
 * dictionaries are empty. Lookups then report by id which catalog an item belongs to, whether it
 * exists or is unlocked, which head and body prefabs to load, which face index to use and which
 * palette colour a circle takes. A separate step picks at random one locked, coin-priced Premium
 * cosmetic and keeps its candidates in a shared static list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Follower
{
	public static class Cosmetics
	{
		/// <summary>
		/// The public lists are kept in catalog order and stay null until Init runs; the GetAll
		/// methods hand out copies of them.
		/// </summary>
		public static List<CosmeticsItem> allCosmetics;
		public static List<FaceItems> allFaces;
		public static List<CircleItems> allCircles;
		/// <summary>
		/// Holds the candidates from the latest GenerateLimitedDurationCosmetics call; that method
		/// creates the list on first use and refills it on each call.
		/// </summary>
		public static List<CosmeticsItem> allLimitedDurationCosmetics;
		/// <summary>
		/// Init loads this texture, and both circle colour methods sample it.
		/// </summary>
		private static Texture2D palette;

		/// <summary>
		/// These id indexes are created when the class loads and are filled by Init. They are never
		/// cleared, so Init must run only once: a second call would make Add throw on the first
		/// repeated id.
		/// </summary>
		private static Dictionary<string, CosmeticsItem> cosmeticsDict = new Dictionary<string, CosmeticsItem>();
		private static Dictionary<string, FaceItems> facesDict = new Dictionary<string, FaceItems>();
		private static Dictionary<string, CircleItems> circlesDict = new Dictionary<string, CircleItems>();

		public static void Init()
		{
			// This is a Unity Resources path. If the asset is missing, Load returns null and the
			// circle colour methods fail as soon as they read its size.
			palette = Resources.Load<Texture2D>("Palettes/palletes_1");

			// This order is the order GetAllCosmetics returns and the order
			// GenerateLimitedDurationCosmetics scans. Mission entries carry price long.MaxValue,
			// except cosmetic_40 at 0. cosmetic_12 sets no rarityType, so it keeps that enum's
			// default value.
			allCosmetics = new List<CosmeticsItem>
			{
				new CosmeticsItem { id = "cosmetic_1",   price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_2",   price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_3",   price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_4",   price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_5",   price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_11",  price = long.MaxValue, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Mission, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_6",   price = long.MaxValue, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Mission, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_27",	 price = long.MaxValue, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Mission, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_8",   price = long.MaxValue, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Mission, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_12",  price = long.MaxValue, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Mission},
				new CosmeticsItem { id = "cosmetic_14",  price = long.MaxValue, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Mission, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_10",  price = long.MaxValue, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Mission, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_7",   price = long.MaxValue, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Mission, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_23",  price = long.MaxValue, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Mission, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_32",	 price = long.MaxValue, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Mission, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_29",	 price = long.MaxValue, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Mission, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_21",  price = long.MaxValue, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Mission, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_24",  price = long.MaxValue, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Mission, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_19",  price = long.MaxValue, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Mission, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_9",   price = long.MaxValue, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Mission, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_40", price = 0, isLockHidden = true, unlockType = CosmeticsBase.UnlockedType.Mission, rarityType = CosmeticsBase.RarityType.Free },

				new CosmeticsItem { id = "cosmetic_44",	price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Ad, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_45",	price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Ad, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_46",	price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Ad, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_53",	price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Ad, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_51",	price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Ad, rarityType = CosmeticsBase.RarityType.Free },
				new CosmeticsItem { id = "cosmetic_52",	price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Ad, rarityType = CosmeticsBase.RarityType.Free },

				new CosmeticsItem { id = "cosmetic_15",  price = 50, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin, rarityType = CosmeticsBase.RarityType.Premium},
				new CosmeticsItem { id = "cosmetic_20",  price = 100, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin, rarityType = CosmeticsBase.RarityType.Premium},
				new CosmeticsItem { id = "cosmetic_16",  price = 200, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin, rarityType = CosmeticsBase.RarityType.Premium},
				new CosmeticsItem { id = "cosmetic_25",  price = 200, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin, rarityType = CosmeticsBase.RarityType.Premium},
				new CosmeticsItem { id = "cosmetic_30",  price = 200, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin, rarityType = CosmeticsBase.RarityType.Premium},
				new CosmeticsItem { id = "cosmetic_33",  price = 200, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin, rarityType = CosmeticsBase.RarityType.Premium},
				new CosmeticsItem { id = "cosmetic_34",  price = 200, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin, rarityType = CosmeticsBase.RarityType.Premium},
				new CosmeticsItem { id = "cosmetic_35",  price = 200, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin, rarityType = CosmeticsBase.RarityType.Premium},
				new CosmeticsItem { id = "cosmetic_47",  price = 200, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin, rarityType = CosmeticsBase.RarityType.Premium},
				new CosmeticsItem { id = "cosmetic_48",  price = 200, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin, rarityType = CosmeticsBase.RarityType.Premium},
				new CosmeticsItem { id = "cosmetic_49",  price = 200, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin, rarityType = CosmeticsBase.RarityType.Premium},
				new CosmeticsItem { id = "cosmetic_26",  price = 200, isLockHidden = true, unlockType = CosmeticsBase.UnlockedType.IAP, rarityType = CosmeticsBase.RarityType.Premium},
				new CosmeticsItem { id = "cosmetic_31",	 price = 200, isLockHidden = true, unlockType = CosmeticsBase.UnlockedType.IAP, rarityType = CosmeticsBase.RarityType.Premium},
				new CosmeticsItem { id = "cosmetic_28",	 price = 300, isLockHidden = true, unlockType = CosmeticsBase.UnlockedType.IAP, rarityType = CosmeticsBase.RarityType.Premium},
				new CosmeticsItem { id = "cosmetic_22",  price = 300, isLockHidden = true, unlockType = CosmeticsBase.UnlockedType.IAP, rarityType = CosmeticsBase.RarityType.Premium},
				new CosmeticsItem { id = "cosmetic_17",  price = 400, isLockHidden = true, unlockType = CosmeticsBase.UnlockedType.IAP, rarityType = CosmeticsBase.RarityType.Premium},
				new CosmeticsItem { id = "cosmetic_18",  price = 400, isLockHidden = true, unlockType = CosmeticsBase.UnlockedType.IAP, rarityType = CosmeticsBase.RarityType.Premium},
				new CosmeticsItem { id = "cosmetic_41",  price = 0, isLockHidden = true, unlockType = CosmeticsBase.UnlockedType.IAP, rarityType = CosmeticsBase.RarityType.Premium},
				new CosmeticsItem { id = "cosmetic_42",	 price = 0, isLockHidden = true, unlockType = CosmeticsBase.UnlockedType.IAP, rarityType = CosmeticsBase.RarityType.Premium},
				new CosmeticsItem { id = "cosmetic_43",	 price = 0, isLockHidden = true, unlockType = CosmeticsBase.UnlockedType.IAP, rarityType = CosmeticsBase.RarityType.Premium},
			};
			// Ids must be unique within the list, or Add throws partway through and leaves the
			// dictionary half filled.
			PutArrayToDictionary(allCosmetics, cosmeticsDict);

			// Each face's index equals its position in this list, 0 through 11, and GetFaceIndex
			// returns that index.
			allFaces = new List<FaceItems>
			{
				new FaceItems { id = "face_1",  index = 0, price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin },
				new FaceItems { id = "face_2",  index = 1, price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin },
				new FaceItems { id = "face_3",  index = 2, price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin },
				new FaceItems { id = "face_4",  index = 3, price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin },
				new FaceItems { id = "face_5",  index = 4, price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin },
				new FaceItems { id = "face_6",  index = 5, price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin },
				new FaceItems { id = "face_7",  index = 6, price = 200, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin },
				new FaceItems { id = "face_8",  index = 7, price = 200, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin },
				new FaceItems { id = "face_9",  index = 8, price = 200, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin },
				new FaceItems { id = "face_10", index = 9, price = 200, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin },
				new FaceItems { id = "face_11", index = 10, price = 200, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin },
				new FaceItems { id = "face_12", index = 11, price = 200, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin },
			};
			PutArrayToDictionary(allFaces, facesDict);
			// Circle indexes run from 1 to 9, not from 0. GetCircleColor turns each index into a
			// palette cell, so index 8 and index 9 fall on the second row.
			allCircles = new List<CircleItems>
			{
				new CircleItems { id  = "circle_1", index = 1, price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin },
				new CircleItems { id  = "circle_2", index = 2, price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin},
				new CircleItems { id  = "circle_3", index = 3, price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin },
				new CircleItems { id  = "circle_4", index = 4, price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin },
				new CircleItems { id  = "circle_5", index = 5, price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin },
				new CircleItems { id  = "circle_6", index = 6, price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin },
				new CircleItems { id  = "circle_7", index = 7, price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin },
				new CircleItems { id  = "circle_8", index = 8, price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin },
				new CircleItems { id  = "circle_9", index = 9, price = 0, isLockHidden = false, unlockType = CosmeticsBase.UnlockedType.Coin },
			};
			PutArrayToDictionary(allCircles, circlesDict);
		}

		/// <summary>
		/// Adds the items to dict in list order, keyed by id; the CosmeticsBase constraint is what
		/// supplies the id. A duplicate id makes Dictionary.Add throw.
		/// </summary>
		private static void PutArrayToDictionary<T>(List<T> items, Dictionary<string, T> dict) where T : CosmeticsBase
		{
			for (int i = 0; i < items.Count; i++)
			{
				dict.Add(items[i].id, items[i]);
			}
		}

		/// <summary>
		/// Returns a new list with the same entries, so callers can sort it or remove entries
		/// without changing the catalog. It throws if Init has not yet built allCosmetics.
		/// </summary>
		public static List<CosmeticsItem> GetAllCosmetics()
		{
			return new List<CosmeticsItem>(allCosmetics);
		}

		public static List<FaceItems> GetAllFaces()
		{
			return new List<FaceItems>(allFaces);
		}

		public static List<CircleItems> GetAllCircles()
		{
			return new List<CircleItems>(allCircles);
		}

		/// <summary>
		/// NULL is the answer for an id that appears in no catalog.
		/// </summary>
		public enum CosmeticType { NULL, Cosmetics, Circle, Faces }
		/// <summary>
		/// Checks cosmetics, then faces, then circles, and returns the first match. With the shown
		/// id prefixes, no id appears in two catalogs.
		/// </summary>
		public static CosmeticType GetType(string id)
		{
			if (cosmeticsDict.ContainsKey(id))
			{
				return CosmeticType.Cosmetics;
			}
			if (facesDict.ContainsKey(id))
			{
				return CosmeticType.Faces;
			}
			if (circlesDict.ContainsKey(id))
			{
				return CosmeticType.Circle;
			}

			return CosmeticType.NULL;
		}

		/// <summary>
		/// Holds the pair of prefabs for one cosmetic id, one loaded from each resource folder.
		/// </summary>
		public class Parts
		{
			public GameObject head, body;
		}
		/// <summary>
		/// Returns null for an id that is not in the cosmetics catalog. For a known id it loads
		/// Hairs/Player/&lt;id&gt; and Clothes/Player/&lt;id&gt;; Resources.Load gives null for a
		/// missing asset, so either part may be null.
		/// </summary>
		public static Parts GetCosmeticPrefab(string id)
		{
			if (!cosmeticsDict.ContainsKey(id))
			{
				return null;
			}
			Parts parts = new Parts
			{
				head = Resources.Load<GameObject>("Hairs/Player/" + id),
				body = Resources.Load<GameObject>("Clothes/Player/" + id)
			};
			return parts;
		}

		/// <summary>
		/// Unknown ids return 0, which is also face_1's index, so callers cannot tell the two apart
		/// from the result alone.
		/// </summary>
		public static int GetFaceIndex(string id)
		{
			if (!facesDict.ContainsKey(id))
			{
				return 0;
			}
			// This lookup always succeeds, because ContainsKey has just passed.
			facesDict.TryGetValue(id, out FaceItems face);
			return face.index;
		}

		/// <summary>
		/// Treats the palette as an 8 by 8 grid and samples the centre pixel of the cell picked by
		/// the circle's index; unknown ids give white. Example with a 256 by 256 palette: circle_9
		/// has index 9, which is column 1 and row 1. Cells are 32 pixels wide with a 16-pixel
		/// offset, giving pixel (48, 48).
		/// </summary>
		public static Color GetCircleColor(string id)
		{
			Color color = Color.white;
			if (circlesDict.TryGetValue(id, out CircleItems circle))
			{
				int index = circle.index;
				// Cells are laid out row by row, eight to a row. Integer division already floors,
				// so FloorToInt leaves the row unchanged.
				int column = index % 8;
				int row = Mathf.FloorToInt(index/ 8);
				int textureWidth = palette.width;
				int textureHeight = palette.height;
				int boxWidth = textureWidth / 8;
				int boxHeight = textureHeight / 8;
				int columnOffset = boxWidth / 2;
				int rowOffset = boxHeight / 2;
				int colorX = Mathf.FloorToInt(column * boxWidth + columnOffset);
				// GetPixel counts y from the texture's bottom edge, so row 0 is the bottom row of
				// cells.
				int colorY = Mathf.FloorToInt(row * boxHeight + rowOffset);
				color = palette.GetPixel(colorX, colorY);
			}
			return color;
		}
		/// <summary>
		/// Does the same palette lookup as GetCircleColor, then sets alpha from the circle's
		/// opacity read as a percentage; unknown ids give opaque white.
		/// </summary>
		public static Color GetCircleOpacityColor(string id)
		{
			Color color = Color.white;
			if (circlesDict.TryGetValue(id, out CircleItems circle))
			{
				int index = circle.index;
				int column = index % 8;
				int row = Mathf.FloorToInt(index / 8);
				int textureWidth = palette.width;
				int textureHeight = palette.height;
				int boxWidth = textureWidth / 8;
				int boxHeight = textureHeight / 8;
				int columnOffset = boxWidth / 2;
				int rowOffset = boxHeight / 2;
				int colorX = Mathf.FloorToInt(column * boxWidth + columnOffset);
				int colorY = Mathf.FloorToInt(row * boxHeight + rowOffset);
				color = palette.GetPixel(colorX, colorY);
				// An opacity of 50 gives alpha 0.5, and 100 gives 1. Dividing by 100f keeps the
				// division in floating point.
				color = new Color(color.r, color.g, color.b, 1f * (circle.opacity / 100f));
			}
			return color;
		}

		/// <summary>
		/// Checks cosmetics, then circles, then faces, and returns the item's own isUnlocked
		/// result. Unknown ids count as locked.
		/// </summary>
		public static bool IsUnlocked(string id)
		{
			if (cosmeticsDict.ContainsKey(id))
			{
				return cosmeticsDict[id].isUnlocked();
			}
			if (circlesDict.ContainsKey(id))
			{
				return circlesDict[id].isUnlocked();
			}
			if (facesDict.ContainsKey(id))
			{
				return facesDict[id].isUnlocked();
			}
			return false;
		}

		/// <summary>
		/// Returns true at the first cosmetic with a positive limited duration. Faces and circles
		/// are not checked, and an empty catalog gives false.
		/// </summary>
		public static bool IsExistLimitedDurationCosmetic()
		{
			for (int i = 0; i < allCosmetics.Count; i++)
			{
				CosmeticsItem cosmeticsItem = allCosmetics[i];
				if (cosmeticsItem.GetLimitedDuration() > 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true when the id is in any of the three catalogs; unlike GetType, it does not
		/// say which one.
		/// </summary>
		public static bool IsCosmeticExist(string id)
		{
			if (cosmeticsDict.ContainsKey(id))
			{
				return true;
			}
			if (circlesDict.ContainsKey(id))
			{
				return true;
			}
			if (facesDict.ContainsKey(id))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Rebuilds the candidate list from cosmetics that are still locked, Premium and bought
		/// with coins, then returns one id at random, or an empty string when none qualify. In the
		/// shown catalog, eleven coin-priced Premium items can qualify, and IAP items never do.
		/// </summary>
		public static string GenerateLimitedDurationCosmetics()
		{
			// Sets the capacity to the catalog size, so the list can hold every cosmetic without
			// growing.
			if (allLimitedDurationCosmetics == null) allLimitedDurationCosmetics = new List<CosmeticsItem>(allCosmetics.Count);

			// Clears the candidates from the previous call, since the same list is shared across
			// calls.
			allLimitedDurationCosmetics.Clear();

			for (int i = 0; i < allCosmetics.Count; i++)
			{
				CosmeticsItem cosmeticsItem = allCosmetics[i];
				if (!cosmeticsItem.isUnlocked()
					&& cosmeticsItem.rarityType == CosmeticsBase.RarityType.Premium
					&& cosmeticsItem.unlockType == CosmeticsBase.UnlockedType.Coin)
				{
					allLimitedDurationCosmetics.Add(cosmeticsItem);
				}
			}

			string id = string.Empty;
			if (allLimitedDurationCosmetics.Count > 0)
			{
				// The integer overload of Random.Range excludes its upper bound. With 3 candidates
				// it returns 0, 1 or 2, so the index always falls inside the list.
				int randomIndex = UnityEngine.Random.Range(0, allLimitedDurationCosmetics.Count);
				id = allLimitedDurationCosmetics[randomIndex].id;
			}
			return id;
		}
	}

}
