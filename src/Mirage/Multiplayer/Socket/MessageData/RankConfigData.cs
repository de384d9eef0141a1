/*
 * Maps a rank number to its minimum trophy count and rewards.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    public class RankConfigData
	{
		public int rank;
		public int minTrophy;
		public RewardConfigData rewards;
	}
}
