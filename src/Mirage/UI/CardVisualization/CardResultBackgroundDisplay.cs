/*
 * Colors a card result's background by handing the result's Card to the shared background coloring
 * logic.
 */
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.UI.Visualizers;

namespace Pelsara.Mirage.UI.CardVisualization
{
    public class CardResultBackgroundDisplay : BackgroundDisplay<ICardResult>
    {
        public override IVisualizableAsCard ConvertItem()
        {
            return Item.Card;
        }
    }
}
