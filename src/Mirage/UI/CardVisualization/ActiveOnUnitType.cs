/*
 * Shows its object only when the displayed card's CardType equals the type chosen in the
 * inspector. With no item, the active state is left unchanged.
 */
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;

namespace Pelsara.Mirage.UI.CardVisualization
{
    public class ActiveOnUnitType : DataVisualizer<IVisualizableAsCard>
    {
        [SerializeField]
        private CardType activeOnCardType;

        protected override void OnDisplay()
        {
            if (Item == null)
            {
                return;
            }

            gameObject.SetActive(activeOnCardType == Item.CardType);
        }
    }
}
