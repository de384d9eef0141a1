/*
 * Holds card templates in four lists by kind: units, heroes, spells and buildings.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
	using System.Collections.Generic;

	public class CardConfigData
	{
		public List<CardTemplateData> units;
		public List<CardTemplateData> heroes;
		public List<CardTemplateData> spells;
        public List<CardTemplateData> buildings;
        
        /// <summary>
        /// Starts all four lists empty, so a new instance has no null lists until a caller replaces
        /// them.
        /// </summary>
        public CardConfigData()
        {
            units = new List<CardTemplateData>();
            heroes = new List<CardTemplateData>();
            spells = new List<CardTemplateData>();
            buildings = new List<CardTemplateData>();
        }
	}
}
