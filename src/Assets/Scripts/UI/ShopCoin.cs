namespace Follower
{
	// A pack of coins bought from the store.
	public class ShopCoin : ShopItem
	{
		public int amount;
	}
}
