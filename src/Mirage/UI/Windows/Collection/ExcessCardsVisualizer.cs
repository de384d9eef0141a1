/*
 * Shows an ExcessCardsData item by writing its card count and stone count as plain integers into
 * two serialized text labels.
 */
using Pelsara.Mirage.UI.Visualizers;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Collection
{
    public class ExcessCardsVisualizer : DataVisualizer<ExcessCardsData>
    {
        [SerializeField]
        private TMP_Text cardAmountLabel;

        [SerializeField]
        private TMP_Text stoneAmountLabel;

        protected override void OnDisplay()
        {
            cardAmountLabel.text = Item.cardAmount.ToString();
            stoneAmountLabel.text = Item.stoneAmount.ToString();
        }
    }
}
