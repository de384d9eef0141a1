/*
 * One campaign stage: its ids, board, deck override flag, and first-time and repeat rewards.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData {
	public class CampaignStageData {
		public string id;
		public string name;
		public string group;
		public int board;
		public bool overrideDeck;
		public RewardConfigData rewardsFirstTime;
		public RewardConfigData rewardsRepeat;
	}
}
