/*
 * Shows its object only when the displayed card is a building card, tested by a type check on each
 * display. A null item hides it.
 */
using Pelsara.Mirage.UI.Visualizers;

namespace Pelsara.Mirage.UI.CardVisualization
{
    public class ActiveOnPower : DataVisualizer<IVisualizableAsCard>
    {
        protected override void OnDisplay()
        {
            var buildingCard = Item as IVisualizableAsBuildingCard;

            gameObject.SetActive(buildingCard != null);
        }
    }
}
