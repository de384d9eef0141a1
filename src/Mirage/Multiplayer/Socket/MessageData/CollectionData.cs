/*
 * One owned card entry: card id, level and experience.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using Pelsara.Mirage.Client.Cards;

    public class CollectionData
	{
		public string cardId;
		public int level;
		public int exp;
    }
}
