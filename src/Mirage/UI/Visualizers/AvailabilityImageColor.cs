/*
 * Tints an image whenever the card visuals change. It uses the available color when the visuals
 * report available graphics, otherwise the unavailable color.
 */
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Scripts.Implementation.Graphics.CardVisualization;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class AvailabilityImageColor : MonoBehaviour, IOnCardVisualsChange
    {
        [SerializeField]
        private Image image;
        [SerializeField]
        private Color availableColor;
        [SerializeField]
        private Color unAvailableColor;

        public void OnCardVisualsChange(CardVisuals cardVisuals)
        {
            // When no image is assigned, an Image on the same object is looked up on the first
            // change and then kept.
            if (image == null)
            {
                image = GetComponent<Image>();
            }

            image.color = cardVisuals.AvailableGraphics ? availableColor : unAvailableColor;
        }
    }
}
