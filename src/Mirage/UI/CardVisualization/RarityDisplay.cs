/*
 * Shows the sprite for a card's rarity by indexing raritySprites with the Rarity value cast to
 * int, so the array needs an entry at each rarity's integer value or the index throws.
 */
using Pelsara.Framework.Attributes;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.CardVisualization
{
    public class RarityDisplay : DataVisualizer<IVisualizableAsCard>
    {
        [SerializeField]
        private Image rarityImage;
        [SerializeField, EnumAsIndex(typeof(Rarity))]
        private Sprite[] raritySprites;

        protected override void OnDisplay()
        {
            rarityImage.sprite = raritySprites[(int)Item.Rarity];
        }
    }
}
