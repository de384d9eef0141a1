using Pelsara.Framework.Routines;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Visualizers
{
    /// <summary>
    /// One bar in the mana curve. Its height is scaled by the given size factor.
    /// </summary>
    public class ManaBarVisualizer : DataVisualizer<ManaBarVisualizer.Data>
    {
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

        protected override void OnDisplay()
        {
            // The current height is multiplied, not set. Displaying again without resetting scales
            // the bar again, for example 100 × 0.5 twice gives 25.
            barImage.rectTransform.sizeDelta = new Vector2(barImage.rectTransform.sizeDelta.x, barImage.rectTransform.sizeDelta.y * Item.size);
            amountText.text = Item.amount.ToString();
            costText.text = Item.cost.ToString();
        }
    }
}
