/*
 * Shows its object only when the displayed card is a unit card, tested by a type check on each
 * display. A null item also hides it.
 */
using Pelsara.Mirage.UI.Visualizers;

namespace Pelsara.Mirage.UI.CardVisualization
{
    public class ActiveOnMovement : DataVisualizer<IVisualizableAsCard>
    {
        protected override void OnDisplay()
        {
            var visualizableAsUnitCard = Item as IVisualizableAsUnitCard;

            gameObject.SetActive(visualizableAsUnitCard != null);
        }
    }
}
