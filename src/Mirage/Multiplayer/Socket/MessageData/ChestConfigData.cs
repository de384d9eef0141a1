/*
 * Chest settings: a card count and four per-rarity integer values.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData {
    using Pelsara.Mirage.Configs.Cards;

    public class ChestConfigData {
		public int cardsAmount;
		public int common;
		public int rare;
		public int epic;
		public int legendary;
    }
}
