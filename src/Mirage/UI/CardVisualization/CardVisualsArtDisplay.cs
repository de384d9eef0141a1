/*
 * Shows a card's background art at the size given by the current CardVisuals, loading the sprite
 * through its ResourceSprite and unloading it when it is replaced or the visualizer is released.
 * Art is chosen only once both an item and the visuals are known, so either OnCardVisualsChange or
 * OnDisplay may arrive first.
 */
using Pelsara.Framework.ResourceAssets.Types;
using Pelsara.Mirage.UI.Visualizers;
using Scripts.Implementation.Graphics.CardVisualization;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.CardVisualization
{
	public class CardVisualsArtDisplay : DataVisualizer<IVisualizableAsCard>, IOnCardVisualsChange
	{
		[SerializeField]
		private Image cardArtImage;

		[SerializeField]
		private Color unavailableColor;

		private CardVisuals cardVisuals;
		private CardVisuals.Size loadedSize;

		private ResourceSprite loadedVisuals;

		public void OnCardVisualsChange(CardVisuals cardVisuals)
		{
			this.cardVisuals = cardVisuals;
			LoadArt();
			if (Item == null)
			{
				return;
			}
			// Available cards are tinted white, which is how the prefab is expected to present the
			// art when it is available.
			cardArtImage.color = !cardVisuals.AvailableGraphics ? unavailableColor : Color.white;
		}

		protected override void OnDisplay()
		{
			LoadArt();
		}

		private void LoadArt()
		{
			if (Item == null || cardVisuals == null)
			{
				return;
			}
			ResourceSprite art = null;
			// Only Small and Big map to art; any other size leaves art null, which unloads the
			// current sprite and shows none.
			switch (cardVisuals.CurrentSize)
			{
				case CardVisuals.Size.Small:
					art = Item.Visuals.CardBackgroundSmall;
					break;
				case CardVisuals.Size.Big:
					art = Item.Visuals.CardBackgroundBig;
					break;
			}
			// If the same asset is already loaded, nothing happens, so Get and Unload stay paired
			// per owner.
			if (loadedVisuals == art)
			{
				return;
			}
			UnloadArt();
			if (art == null)
			{
				return;
			}
			// Get(this) registers this component as a holder, and UnloadArt releases it with the
			// same owner.
			cardArtImage.sprite = art.Get(this);
			loadedVisuals = art;
			loadedSize = cardVisuals.CurrentSize;
		}

		protected override void OnRelease()
		{
			UnloadArt();
		}

		private void UnloadArt()
		{
			if (loadedVisuals != null)
			{
				cardArtImage.sprite = null;
				loadedVisuals.Unload(this);
				loadedVisuals = null;
			}
			loadedSize = CardVisuals.Size.None;
		}
	}
}
