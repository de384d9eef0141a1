/*
 * On each window show, activates objectToShow if any card in the collection has a negative value
 * stored under its card id in DataStorage, and deactivates it otherwise.
 */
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
    public class ShowOnNewCards : MonoBehaviour, IOnWindowShow
    {

        private ServiceReference<ICardCollectionManager> collectionManager;
        
        [SerializeField]
        private GameObject objectToShow;



        public void OnWindowShow()
        {
            bool show = false;
            
            CollectionCard[] allCards = collectionManager.Reference.GetAllCards();
            foreach (var collectionCard in allCards)
            {
                // Passes -1 as the second argument; any negative result marks the card as new and
                // ends the scan early.
                var cardCount = DataStorage<string>.GetData(collectionCard.CardId, -1);
                {
                    if (cardCount < 0)
                    {
                        show = true;
                        break;
                    }
                }
            }
            
            objectToShow.SetActive(show);
        }
        
    }
}
