/*
 * One discount entry: start and end values, type, label and amount.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using Pelsara.Mirage.Configs.Cards;
    using Pelsara.Mirage.Configs;

    public class DiscountsConfigData
	{
		public ulong start;
		public ulong end;
		public DiscountType type;
		public string label;
		public int amount;
	}
}
