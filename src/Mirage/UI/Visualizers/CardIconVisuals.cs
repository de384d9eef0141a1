/*
 * Shows an icon for a played card, bordered in the playing player's color, that opens a detailed
 * card popup when clicked. On initialize it remembers the tile object only if that object still
 * holds the same card. A click while active fetches big card visuals outlined in the player's
 * color. The popup is anchored on the tile object's last tile if the object is alive, otherwise on
 * the icon's own position. Display enables clicks and reset disables them.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;

using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.UI.Visualizers;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Pelsara.Mirage.Client.Results;
using Pelsara.Pooling;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.UI.Windows;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class CardIconVisuals : DataVisualizer<CardPlayed>, IPointerClickHandler
    {
        private readonly ServiceReference<VisualsManager> visualsManager = new ServiceReference<VisualsManager>();

        [SerializeField] private Image playerBorder;

        /// <summary>
        /// Set by OnDisplay and cleared by OnReset; clicks are ignored while it is false.
        /// </summary>
        private bool active;

        TileObject tileObject;

        protected override void OnInitialize(CardPlayed item)
        {

            playerBorder.color = item.Player.Color;

            // Cleared on every initialize, so a reused icon never keeps the tile object of an
            // earlier card.
            tileObject = null;

            // Card ids must match, so a tile whose object is now a different card is not used as
            // the popup anchor.
            if (item.Tile != null && item.Tile.TileObject != null && item.Tile.TileObject.CardTemplate.CardId == item.Card.CardId)
            {
                tileObject = item.Tile.TileObject;
            }

        }

        protected override void OnCreate()
        {

        }

        protected override void OnDisplay()
        {
            active = true;

            gameObject.SetActive(true);
        }

        protected override void OnReset()
        {
            active = false;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!active)
            {
                return;
            }

            // Big visuals are requested for the popup whatever size the icon shows, and are
            // outlined in the playing player's color.
            var cardVisuals = visualsManager.Reference.GetCardVisuals(Item.Card, CardVisuals.Size.Big);
            cardVisuals.Outline.SetColor(Item.Player.Color);
            cardVisuals.Outline.EnableOutline(true);

            // A dead tile object falls back to the icon's position, as when none was recorded.
            if (tileObject != null && tileObject.IsAlive)
            {
                DetailedCardPopupWindow.Show(cardVisuals, tileObject.LastTile, null);
            }
            else
            {
                DetailedCardPopupWindow.Show(cardVisuals, transform.position, null);
            }
        }
    }
}
