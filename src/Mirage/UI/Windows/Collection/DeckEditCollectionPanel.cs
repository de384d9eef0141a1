/*
 * Collection side of the deck editor. Its filter dropdown offers only the options with no kingdom
 * filter or with the deck's kingdom, and each choice shows the owned cards of that kingdom. The
 * panel remembers the viewed page across window shows through StartPage and lastPage. On each show
 * it rebuilds the filters only when the deck kingdom or the shown kingdom's owned-card count has
 * changed.
 */
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Windows.Collection
{
    public class DeckEditCollectionPanel : CardCollectionPanel<DeckEditCollectionCard>
    {
        private ServiceReference<GameDataService> gameData = new ServiceReference<GameDataService>();
        private ServiceReference<IDeckManager> deckManager = new ServiceReference<IDeckManager>();
        private ServiceReference<ICardCollectionManager> cardCollection = new ServiceReference<ICardCollectionManager>();

        private List<TMPro.TMP_Dropdown.OptionData> usedFilters;

        /// <summary>
        /// Deck kingdom set from outside; it takes effect only when InitFilters next runs.
        /// </summary>
        private Kingdom kingdom;

        /// <summary>
        /// This and cardsInKingdom record the last dropdown choice and its owned-card count, for
        /// the change check in OnWindowShow.
        /// </summary>
        private Kingdom displayedKingdom = Kingdom.None;

        private int lastPage;

        private int cardsInKingdom;

        private Kingdom filtersKingdom;

        public Kingdom Kingdom
        {
            set
            {
                kingdom = value;
            }
        }

        /// <summary>
        /// Reopening starts on the last viewed page instead of the first.
        /// </summary>
        protected override int StartPage
        {
            get
            {
                return lastPage;
            }
        }

        public override void OnWindowShow()
        {
            ResizeIfNecessary();
            // Filters are rebuilt only when the card count of the shown kingdom has changed since
            // it was chosen, or when the deck's kingdom differs from the one the filters were built for.
            RefreshFilters(cardCollection.Reference.CardsInKingdom(displayedKingdom) != cardsInKingdom || kingdom != filtersKingdom);
        }

        /// <summary>
        /// Clicks on collection cards are ignored in this panel.
        /// </summary>
        protected override void OnCardClicked(CardVisuals cardVisuals, CollectionCard card, PointerEventData pointerEventData)
        {
        }

        /// <summary>
        /// Resets the page, records the kingdom the filters are built for, and keeps filterOptions
        /// entries whose filter is None or the deck kingdom. When no card of that kingdom is owned,
        /// the kept entries come out reversed: options A then B give [B, A] instead of [A, B].
        /// </summary>
        protected override List<TMPro.TMP_Dropdown.OptionData> InitFilters()
        {
            lastPage = 0;
            filtersKingdom = kingdom;
            usedFilters = new List<TMPro.TMP_Dropdown.OptionData>();
            var noCardsInKingdom = cardCollection.Reference.CardsInKingdom(kingdom) == 0;
            for (int i = 0; i < filterOptions.Count; i++)
            {
                if(filterOptions[i].filter == Kingdom.None || filterOptions[i].filter == kingdom)
                {
                    if(noCardsInKingdom)
                    {
                        usedFilters.Insert(0, filterOptions[i]);
                    }
                    else
                    {
                        usedFilters.Add(filterOptions[i]);
                    }
                }
            }
            return usedFilters;
        }

        protected override void OnSelectedPageChanged(int previousPageNumber, int pageNumber)
        {
            lastPage = pageNumber;
            base.OnSelectedPageChanged(previousPageNumber, pageNumber);
        }

        protected override void FilterDropdownChanged(int arg0)
        {
            lastPage = 0;
            // Every entry in usedFilters must be a FilterOption for this cast. The two new filters
            // hide unowned cards and cards outside the chosen kingdom.
            var filterOption = (FilterOption)usedFilters[arg0];
            filters = new Filter[2];
            filters[0] = new ExcludeNotInCollectionFilter();
            filters[1] = new OnlyShowKingdomFilter(filterOption.filter);
            displayedKingdom = filterOption.filter;
            cardsInKingdom = cardCollection.Reference.CardsInKingdom(displayedKingdom);
            Display();
        }
    }
}
