/*
 * Player identity with uid, name and the three-number level array.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using Pelsara.Mirage.Client.Cards;

    public class ProfileData
	{
		public int[] level; // [level, xp, baseHP]
		public string uid;
		public string name;
	}
}
