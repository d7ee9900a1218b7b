/*
 * Describes a cosmetic by id, price, rarity and unlock route. The base class answers false or
 * zero, while CosmeticsItem reads mission state, a remote setting and stored prefs keyed by id.
 */
using Five;

namespace Follower
{
	public class CosmeticsBase
	{
		public enum RarityType { Free, Premium }
		public enum UnlockedType { Mission, Coin, IAP, Ad }
		public string id;
		public long price;
		public UnlockedType unlockType;
		public RarityType rarityType;
		public bool isLockHidden;

		/// <summary>
		/// long.MinValue marks the remote duration as not yet fetched, so it is read once per
		/// instance.
		/// </summary>
		protected long limitedDuration = long.MinValue;
		public virtual bool isMission() { return false; }
		public virtual long GetLimitedDuration() { return 0; }
		public virtual bool isUnlocked() { return false; }
		public virtual bool isNewAndNotEquipped() { return false; }

	}

	public class CosmeticsItem : CosmeticsBase
	{

		public override bool isMission() { return MissionSet.Current.HasMission(id); }
		public override long GetLimitedDuration()
		{
			if (limitedDuration == long.MinValue)
			{
				limitedDuration = Five.RemoteVars.Get<long>("cosmetic", "limited_duration");
			}
			// Seconds become ticks, minus ticks since the stored start; e.g. 60 s is 600,000,000
			// ticks, and after 20 s elapsed 400,000,000 remain.
			long time = (limitedDuration * System.TimeSpan.TicksPerSecond) - (System.DateTime.UtcNow.Ticks - SecurePrefs.GetLong("limited_duration_cosmetic" + id));
			return time > 0 ? time : 0;
		}
		/// <summary>
		/// Unlocked if owned permanently or while a limited-time grant still has time left.
		/// </summary>
		public override bool isUnlocked() { return SecurePrefs.GetBool("user_cosmetic_" + id) || GetLimitedDuration() > 0; }
		public override bool isNewAndNotEquipped() { return SecurePrefs.GetBool("user_new_equipped" + id); }

	}
}
