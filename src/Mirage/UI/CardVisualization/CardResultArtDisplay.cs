/*
 * Shows card art for a card result by handing the result's Card to the shared art loading logic.
 */
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.UI.Visualizers;

namespace Pelsara.Mirage.UI.CardVisualization
{
    public class CardResultArtDisplay : CardArtDisplay<ICardResult>
    {
        public override IVisualizableAsCard ConvertItem()
        {
            return Item.Card;
        }
    }
}
