/*
 * Card filters for the collection views, where Remove returns true for a template that should be
 * hidden. Each filter tests one rule: presence in a given deck, ownership, or kingdom.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine.Events;

namespace Pelsara.Mirage.UI.Windows.Collection
{
    public abstract class Filter
    {
        public abstract bool Remove(CardTemplate cardTemplate);
    }

    public sealed class ExcludeDeckFilter : Filter
    {
        private DeckTemplate deck;

        public ExcludeDeckFilter(DeckTemplate deck)
        {
            this.deck = deck;
        }

        /// <summary>
        /// A card is hidden when its id appears anywhere in the deck's id list, however many copies
        /// the deck holds.
        /// </summary>
        public override bool Remove(CardTemplate cardTemplate)
        {
            return deck.CardIds.Contains(cardTemplate.Id);
        }
    }

    public sealed class ExcludeNotInCollectionFilter : Filter
    {
        private ServiceReference<ICardCollectionManager> collectionManager = new ServiceReference<ICardCollectionManager>();

        /// <summary>
        /// Hidden when the collection service does not report the id as owned.
        /// </summary>
        public override bool Remove(CardTemplate cardTemplate)
        {
            return !collectionManager.Reference.Contains(cardTemplate.Id);
        }
    }

    public sealed class OnlyShowSelectedAndNeutralKingdomFilter : Filter
    {
        private Kingdom selectedKingdom;

        public OnlyShowSelectedAndNeutralKingdomFilter(Kingdom kingdom)
        {
            selectedKingdom = kingdom;
        }

        /// <summary>
        /// Keeps cards of the selected kingdom plus every Neutral card; any card of a third kingdom
        /// is removed.
        /// </summary>
        public override bool Remove(CardTemplate cardTemplate)
        {
            return selectedKingdom != cardTemplate.Kingdom && Kingdom.Neutral != cardTemplate.Kingdom;
        }
    }

    public sealed class OnlyShowKingdomFilter : Filter
    {
        private Kingdom selectedKingdom;

        public OnlyShowKingdomFilter(Kingdom kingdom)
        {
            selectedKingdom = kingdom;
        }

        public override bool Remove(CardTemplate cardTemplate)
        {
            // Kingdom.None is the unfiltered option: it keeps every card.
            return selectedKingdom != Kingdom.None && selectedKingdom != cardTemplate.Kingdom;
        }
    }
}
