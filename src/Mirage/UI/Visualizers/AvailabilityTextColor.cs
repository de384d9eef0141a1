/*
 * Tints a TextMeshPro text whenever the card visuals change. It uses the available color when the
 * visuals report available graphics, otherwise the unavailable color.
 */
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Scripts.Implementation.Graphics.CardVisualization;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class AvailabilityTextColor : MonoBehaviour, IOnCardVisualsChange
    {
        [SerializeField]
        private TextMeshProUGUI text;
        [SerializeField]
        private Color availableColor;
        [SerializeField]
        private Color unAvailableColor;

    
        public void OnCardVisualsChange(CardVisuals cardVisuals)
        {
            // When no text is assigned, a TextMeshProUGUI on the same object is looked up on the
            // first change and then kept for later calls.
            if (text == null)
            {
                text = GetComponent<TextMeshProUGUI>();
            }

            text.color = cardVisuals.AvailableGraphics ? availableColor : unAvailableColor;
          
        }
    }
}
