/*
 * Shows a building card's strength in a label and hides itself for any other card. Each display
 * resets the label to defaultColor. OnCardVisualsChange switches it to unavailableColor while
 * AvailableGraphics is false and back to defaultColor otherwise.
 */
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.UI.Visualizers;
using Scripts.Implementation.Graphics.CardVisualization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.CardVisualization
{
    public class PowerDisplayValue : DataVisualizer<IVisualizableAsCard>, IOnCardVisualsChange
    {
        [SerializeField]
        private TextMeshProUGUI label;
        [SerializeField]
        private Color defaultColor;
        [SerializeField]
        private Color unavailableColor;

        protected override void OnDisplay()
        {
	        var buildingCard = Item as IVisualizableAsBuildingCard;
            // Deactivating for non-building items hides any strength text left from an earlier
            // item.
            gameObject.SetActive(!(buildingCard == null));
            if (buildingCard == null)
		        return;

	        label.color = defaultColor;
	        if (label == null)
		        return;

	        label.text = buildingCard.Strength.ToString();
        }

        public void OnCardVisualsChange(CardVisuals cardVisuals)
        {
	        label.color = !cardVisuals.AvailableGraphics ? unavailableColor : defaultColor;
        }
    }
}
