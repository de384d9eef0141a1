/*
 * A daily offer for a single card. The card id serves as the product id, and initialization sets
 * the title to the card's name from the card config.
 */
using DG.Tweening;
using Pelsara.Framework;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.TweakPanel;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Exceptions;

namespace Pelsara.Mirage.IAP
{
    public class CardOffer : DailyOffer
    {
        private ServiceReference<ICardConfigManager> cardConfigManager;
        private string cardId;
        
        public CardOffer(int offerIndex, string cardId, int cost, string resource, bool maxReached) : base(offerIndex, cardId, cost, resource, maxReached)
        {
            this.cardId = cardId;
        }

        /// <summary>
        /// DailyOffer.Purchase uses this in the analytics transaction name, giving "Card Offer".
        /// </summary>
        public override Multiplayer.Socket.MessageData.DailyOfferType OfferType => Multiplayer.Socket.MessageData.DailyOfferType.Card;

        protected override void OnInitialize()
        {
            // Runs only when DailyOffer.Initialize is called, so Title stays unset until then.
            CardTemplate cardTemplate = cardConfigManager.Reference.GetCardTemplate(ProductId, 1);
            Title = cardTemplate.CardName;
        }
    }
}
