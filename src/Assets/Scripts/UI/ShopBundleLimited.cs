using System;
using Five;

namespace Follower
{
	// A bundle offered for a limited time: the offer runs for its duration from the first time the player is shown it.
	public class ShopBundleLimited : ShopBundle
	{
		public TimeSpan duration;

		private DateTime Start
		{
			get
			{
				string key = "limited_promo_start_" + id;
				long ticks = SecurePrefs.GetLong(key);
				if (ticks == 0)
				{
					ticks = DateTime.UtcNow.Ticks;
					SecurePrefs.SetLong(key, ticks);
				}
				return new DateTime(ticks, DateTimeKind.Utc);
			}
		}

		public bool IsLimitedPromoStarted()
		{
			DateTime start = Start;
			return DateTime.UtcNow >= start;
		}

		public bool IsLimitedPromoExpired()
		{
			return DateTime.UtcNow >= Start + duration;
		}

		// Time left until the promo ends.
		public TimeSpan GetLimitedDuration()
		{
			TimeSpan left = Start + duration - DateTime.UtcNow;
			return left > TimeSpan.Zero ? left : TimeSpan.Zero;
		}
	}
}
