/*
 * Pairs a reward with a DateTime stamp, both held in public fields.
 */
using System;

namespace Pelsara.Mirage.Rewards
{
	public class ShopOffer
	{
		public DateTime timeStamp;
		public Reward reward;

		public ShopOffer(DateTime timestamp, Reward reward)
		{
			this.timeStamp = timestamp;
			this.reward = reward;
		}
	}
}
