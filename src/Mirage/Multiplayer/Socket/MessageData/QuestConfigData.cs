/*
 * One quest definition: id, rewards, quest type, objective string and target amount.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using Pelsara.Mirage.Configs;
    using Pelsara.Mirage.Configs.Decks;
    using Pelsara.Mirage.Quest;

    public class QuestConfigData
	{
		public string id;
		public RewardConfigData rewards;
		public QuestType type;
		public string objective;
		public int amount;
	}
}
