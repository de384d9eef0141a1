/*
 * Per-level values: experience required and a base HP number.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData {
    using Pelsara.Mirage.Configs.Cards;

    public class LevelConfigData {
		public int expRequired;
		public int baseHp;
    }
}
