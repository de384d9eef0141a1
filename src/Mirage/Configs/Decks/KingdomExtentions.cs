/*
 * Maps a Kingdom to its deck visuals by looking up the DeckVisualsDataItem that has the same name
 * as the kingdom value.
 */
using Pelsara.Mirage.UI.DeckVisualization;
using Pelsara.Framework.Enums;

namespace Pelsara.Mirage.Configs.Decks
{
    public static class KingdomExtentions 
    {
        public static DeckVisualsDataItem GetVisuals(this Kingdom kingdom)
        {
            return Enum<DeckVisualsDataItem>.GetEnumItemByName(kingdom.ToString());
        }
    }
}
