/*
 * Shows a card's ability description in one of two forms, chosen by the card visuals' current
 * size. The Big size gets the full text. Any other size gets a set of line bars whose widths
 * follow the text length. The size last built is cached in loadedSize, and rebuilding is skipped
 * while it matches. OnReset clears that cache, and OnCardVisualsChange swaps in new visuals,
 * resets and rebuilds.
 */
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Pooling;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Scripts.Implementation.Graphics.CardVisualization;

namespace Pelsara.Mirage.UI.CardVisualization
{
    public class AbilityDisplay : DataVisualizer<IVisualizableAsCard>, IOnCardVisualsChange
    {
        private readonly ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();
        
        [SerializeField]
        private TextMeshProUGUI description;

        [SerializeField]
        private GameObject smallDescription;
        
        [SerializeField]
        private LayoutElement[] descriptionLines;

        [SerializeField]
        private int charactersPerLine = 30;
        [SerializeField]
        private float minWidthLine = 100.0f;
        [SerializeField]
        private float maxWidthLine = 400.0f;
        [SerializeField]
        private float randomWidthScale = 50.0f;
        [SerializeField]
        private CardVisuals cardVisuals;
        
        /// <summary>
        /// Size the display was last built for. OnReset sets it to None so the next LoadDescription
        /// always rebuilds.
        /// </summary>
        private CardVisuals.Size loadedSize;

 
        public void OnCardVisualsChange(CardVisuals cardVisuals)
        {
            this.cardVisuals = cardVisuals;
            OnReset();
            LoadDescription();
        }
        
        protected override void OnDisplay()
        {
            LoadDescription();
        }

        private void LoadDescription()
        {
            if (Item == null)
            {
                return;
            }
            
            // An unchanged size returns early even if Item changed, so a new item is only rebuilt
            // after loadedSize has been reset.
            if (loadedSize == cardVisuals.CurrentSize)
            {
                return;
            }

            if (Item.Ability != null)
            {
                gameObject.SetActive(true);
            }
            else
            {
                // With no ability, both description forms are hidden and the size is still
                // recorded. The hidden state is then cached like a built one.
                description.gameObject.SetActive(false);
                smallDescription.SetActive(false);
                loadedSize = cardVisuals.CurrentSize;
                return;
            }

            // Only Big shows the full text; every other size, None included, uses the line bars.
            if (cardVisuals.CurrentSize == CardVisuals.Size.Big)
            {
                ShowBigDescription();
            }
            else
            {
                ShowSmallDescription();
            }

            loadedSize = cardVisuals.CurrentSize;
        }

        private void ShowBigDescription()
        {
            description.gameObject.SetActive(true);
            smallDescription.SetActive(false);
            var validatedText = Item.Ability.Description;
            description.SetText(validatedText);
        }
        private void ShowSmallDescription()
        {
            description.gameObject.SetActive(false);
            smallDescription.SetActive(true);

            // Each bar uses up charactersPerLine characters. With 30 per line, widths 100 to 400
            // and a 70-character text: bar 0 gets 400 (40 left), bar 1 gets 400 (10 left), bar 2
            // gets Lerp(100, 400, 10/30) = 200, and later bars are hidden.
            int charactersLeft = Item.Ability.Description.Length;

            for (int i = 0; i < descriptionLines.Length; i++)
            {
                if (charactersLeft <= 0)
                {
                    descriptionLines[i].gameObject.SetActive(false);
                }
                else
                {
                    descriptionLines[i].gameObject.SetActive(true);

                    float charactersPercent = (float) Mathf.Min(charactersLeft, charactersPerLine) / (float) charactersPerLine;
                    float width = Mathf.Lerp(minWidthLine, maxWidthLine, charactersPercent);

                    descriptionLines[i].preferredWidth = width;

                    charactersLeft -= charactersPerLine;
                }
            }

        }

        /// <summary>
        /// Marks nothing as built, so the next LoadDescription runs fully for the current size.
        /// </summary>
        protected override void OnReset()
        {
            loadedSize = CardVisuals.Size.None;
        }
    }
}
