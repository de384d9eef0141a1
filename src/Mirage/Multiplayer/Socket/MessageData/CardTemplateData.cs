/*
 * Raw card description that MessageDataUtility.ParseCardTemplateData turns into a CardTemplate,
 * casting cardType and kingdom to enums, matching cardRarity against lowercase keys and reading
 * level1 to level5 by name.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using System.Collections.Generic;
    using Pelsara.Framework.Enums;
    using Pelsara.Mirage.Configs.Cards;

    public class CardTemplateData
	{
		public string cardId;
		public bool collectible;
		public string name;
		public int cardType;
		public int kingdom;
		public string cardRarity;
		public int manaCost;
		public List<string> subTypes;
		public int movement;
		public string ability;
		public CardLevelData level1;
		public CardLevelData level2;
		public CardLevelData level3;
		public CardLevelData level4;
		public CardLevelData level5;
	}
}
