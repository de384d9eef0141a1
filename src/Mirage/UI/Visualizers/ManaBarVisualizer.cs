/*
 * Draws one bar of a mana chart: the bar image's height is scaled by the data's size factor, with
 * amount and cost labels below it.
 */
using Pelsara.Framework.Routines;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class ManaBarVisualizer : DataVisualizer<ManaBarVisualizer.Data>
    {
        /// <summary>
        /// Values for one bar: the mana cost it stands for, the amount shown, and a multiplier
        /// applied to the bar image's height.
        /// </summary>
        public class Data
        {
            public int cost;
            public int amount;
            public float size;

            public Data(int cost, int amount, float size)
            {
                this.cost = cost;
                this.amount = amount;
                this.size = size;
            }
        }

        [SerializeField]
        private Image barImage;

        [SerializeField]
        private Text amountText;

        [SerializeField]
        private Text costText;

        /// <summary>
        /// Stays null until the first display, which records the height set on the image at that
        /// time.
        /// </summary>
        private float? baseHeight;

        protected override void OnDisplay()
        {
            // The original height is kept and multiplied, so displaying again gives the same height,
            // for example 100 × 0.5 gives 50 every time.
            if (!baseHeight.HasValue)
                baseHeight = barImage.rectTransform.sizeDelta.y;
            // Only the height changes; the width is kept from the current size.
            barImage.rectTransform.sizeDelta = new Vector2(barImage.rectTransform.sizeDelta.x, baseHeight.Value * Item.size);
            amountText.text = Item.amount.ToString();
            costText.text = Item.cost.ToString();
        }
    }
}
