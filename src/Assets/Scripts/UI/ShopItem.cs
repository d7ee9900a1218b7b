using UnityEngine;

namespace Follower
{
	// What the shop sells: its id (AppController.IapId makes the store product id of it) and its picture.
	public class ShopItem
	{
		public string id;
		public Sprite sprite;
	}
}
