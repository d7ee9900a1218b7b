using System;

namespace Follower
{
	// A bundle sold only between two dates (UTC).
	public class ShopBundleLimited : ShopBundle
	{
		public DateTime start;
		public DateTime end;

		public bool IsLimitedPromoStarted()
		{
			return DateTime.UtcNow >= start;
		}

		public bool IsLimitedPromoExpired()
		{
			return DateTime.UtcNow >= end;
		}

		// Time left until the promo ends.
		public TimeSpan GetLimitedDuration()
		{
			TimeSpan left = end - DateTime.UtcNow;
			return left > TimeSpan.Zero ? left : TimeSpan.Zero;
		}
	}
}
