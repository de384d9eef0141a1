/*
 * Loads a card's art sprite into an image on display and releases it on reset. The inspector size
 * chooses the big or the small background asset. The loaded flag makes repeat displays do nothing
 * and makes a reset without a prior load do nothing. Get and Unload both receive this component,
 * so each load is paired with one unload of the same size's asset.
 */
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Pooling;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.CardVisualization
{
    
    public class CardArtDisplay : CardArtDisplay<IVisualizableAsCard>
    {

        public override IVisualizableAsCard ConvertItem()
        {
            return Item;
        }
    }

    /// <summary>
    /// Generic base that holds the load and unload logic. Subclasses only map their item to a card
    /// through ConvertItem.
    /// </summary>
    public abstract class CardArtDisplay<T> : DataVisualizer<T, IVisualizableAsCard>
    {
        [SerializeField]
        private Image cardArtImage;
        [SerializeField]
        private CardVisuals.Size size;

        private bool loaded;

        protected override void OnDisplay()
        {
            LoadArt();
        }

        protected override void OnReset()
        {
            UnloadArt();
        }

        private void LoadArt()
        {
            if (loaded)
            {
                return;
            }
                   
            // With no item, loaded stays false, so a later display can still load.
            if (Item == null)
            {
                return;
            }

            loaded = true;

            // Only Big selects the big background; any other size value uses the small one.
            if (size == CardVisuals.Size.Big)
            {
                cardArtImage.sprite = ConvertItem().Visuals.CardBackgroundBig.Get(this);
            }
            else
            {
                cardArtImage.sprite = ConvertItem().Visuals.CardBackgroundSmall.Get(this);
            }
        }

        private void UnloadArt()
        {
            if (!loaded)
            {
                return;
            }
            // With no item, the flag stays set and the sprite is kept, so a later reset with an
            // item can still unload.
            if (Item == null)
            {
                return;
            }

            loaded = false;

            // The sprite is cleared before the asset is released.
            cardArtImage.sprite = null;

            if (size == CardVisuals.Size.Big)
            {
                ConvertItem().Visuals.CardBackgroundBig.Unload(this);
            }
            else
            {
                ConvertItem().Visuals.CardBackgroundSmall.Unload(this);
            }
        }
    }
}
