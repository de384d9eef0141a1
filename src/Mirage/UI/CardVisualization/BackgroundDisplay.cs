/*
 * Colors a card background image through its own material copy. It uses the kingdom's colors for
 * the card's type, or a fixed unavailable color set when the card visuals report unavailable
 * graphics. The generic base does all the work, and subclasses supply ConvertItem to map their
 * item to a card. This non-generic subclass returns the card itself. Colors are reapplied on every
 * display and every card-visuals change.
 */
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.UI;
using Pelsara.Mirage.UI.DeckVisualization;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;
using UnityEngine.UI;
using Scripts.Implementation.Graphics.CardVisualization;

namespace Pelsara.Mirage.UI.CardVisualization
{
    public class BackgroundDisplay : BackgroundDisplay<IVisualizableAsCard>
    {
        public override IVisualizableAsCard ConvertItem()
        {
            return Item;
        }
    }
    
    public abstract class BackgroundDisplay<T> : DataVisualizer<T, IVisualizableAsCard>, IOnCardVisualsChange
    {
        [SerializeField]
        private Image image;
       
        [SerializeField]
        private DeckVisualsDataItem.CardColors unavailableColor;

        private Material material;
        private DeckVisualsDataItem.CardColors cardColor;
        private CardVisuals cardVisuals;
        
        
        protected override void OnCreate()
        {
            if (image == null)
            {
                return;
            }

            // Instantiate makes a separate material for this image, so setting its colors leaves
            // other images that share the original untouched.
            material = Instantiate(image.material);
            image.material = material;
        }

        public void OnCardVisualsChange(CardVisuals cardVisuals)
        {
            this.cardVisuals = cardVisuals;
            SetColor();
        }

        protected override void OnDisplay()
        {
            SetColor();
        }

        private void SetColor()
        {
            // Without an image no material was made, so coloring is skipped. Coloring is also
            // skipped when there is no item.
            if (material == null || Item == null)
            {
                return;
            }

            // A null cardVisuals counts as available, so kingdom colors are used until a visuals
            // change reports otherwise.
            cardColor = cardVisuals == null || cardVisuals.AvailableGraphics ? ConvertItem().Kingdom.GetVisuals().GetCardColors(ConvertItem().CardType) : unavailableColor;

            material.SetColor("_DarkColor", cardColor.darkColor);
            material.SetColor("_HighlightColor1", cardColor.lightColor);
            material.SetColor("_HighlightColor2", cardColor.glowColor);
        }
    }
}
