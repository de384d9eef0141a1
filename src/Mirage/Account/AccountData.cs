/*
 * Read-only account snapshot built from server values. The resource dictionary's "soft", "hard"
 * and "wildcard" entries become Gold, Gems and FusionStones.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using System.Collections.Generic;

namespace Pelsara.Mirage.Account
{
	public struct AccountData : IAccountData
	{
		public AccountData(string userId, int level, int rank, int cards, Dictionary<string, int> resources) : this()
		{
			UserId = userId;
			Level = level;
			Rank = rank;
			Cards = cards;

			int gold = 0;
			// TryGetValue sets the out value to 0 when the key is absent, so a missing resource
			// reads as zero instead of failing.
			resources.TryGetValue("soft", out gold);
			Gold = gold;

			int gems = 0;
			resources.TryGetValue("hard", out gems);
			Gems = gems;

			int fusionStones = 0;
			resources.TryGetValue("wildcard", out fusionStones);
			FusionStones = fusionStones;
		}

		public string UserId { get; private set; }
		public int Level { get; private set; }
		public int Rank { get; private set; }
		public int Cards { get; private set; }
		public int Gold { get; private set; }
		public int Gems { get; private set; }
		public int FusionStones { get; private set; }
	}
}
