/*
 * Turns this object on when any filter in the dropdown has a card with a negative stored value in
 * DataStorage, and off otherwise. It subscribes to the collection panel's page changes when the
 * window initializes and re-evaluates on each page change. Every window show first hides the
 * object until the next page change.
 */
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Data;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.UI.Windows.Collection;
using Pelsara.Mirage.UI.Windows.Shop;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class ShowOnNewCardsInFilters : MonoBehaviour, IOnWindowInitialized, IOnWindowShow
    {

        private ServiceReference<ICardCollectionManager> collectionManager;
        
        [SerializeField]
        private GameObject collectionPanel;

        [SerializeField]
        private DropdownSubprefab filterDropDown;

        public void OnWindowInitialized(Window window)
        {
            collectionPanel.GetComponent<CardCollectionPanel>().OnPageChanged += OnPageChanged;
        }

        public void OnWindowShow()
        {
            // Hides itself on show; only a later page change can turn it back on.
            base.gameObject.SetActive(false);
        }

        private void OnPageChanged()
        {
            Display();
        }

        private void Display()
        {
            bool show = false;

            CollectionCard[] allCards = collectionManager.Reference.GetAllCards();
            // Scans each filter's kingdom in dropdown order; the inner break ends one filter's
            // scan, and the check below stops the outer loop as soon as a match is found.
            for (int i = 0; i < filterDropDown.Instance.options.Count; i++)
            {
                FilterOption filterOption = filterDropDown.Instance.options[i] as FilterOption;
                var cardsInFilter = allCards.Where(c => c.Kingdom == filterOption.filter).ToArray();
                foreach (var collectionCard in cardsInFilter)
                {
                    var cardCount = DataStorage<string>.GetData(collectionCard.CardId, -1);
                    {
                        if (cardCount < 0)
                        {
                            show = true;
                            break;
                        }
                    }
                }

                if (show)
                {
                    break;
                }
            }

            base.gameObject.SetActive(show);
        }
    }
}
