/*
 * Shows a marker on one filter dropdown entry when that entry's kingdom has a card with a negative
 * stored value in DataStorage. The entry is chosen from the parent's position among its siblings,
 * and the check runs one frame after this object is enabled.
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
    public class ShowOnNewCardsInFilter : MonoBehaviour
    {

        private ServiceReference<ICardCollectionManager> collectionManager;
        
        [SerializeField]
        private TMP_Dropdown filterDropDown;

        [SerializeField]
        private GameObject objectToShow;

        private void OnEnable()
        {
            // Waits one frame before Display, so it reads the parent's sibling position and the
            // dropdown options as they stand a frame after enabling.
            Routine.WaitForNumberOfFrames(1, Display);
        }

        private void Display()
        {
            bool show = false;

            CollectionCard[] allCards = collectionManager.Reference.GetAllCards();

            // Subtracts one before indexing the options: a parent at sibling index 2 reads option
            // 1, while a parent at index 0 gives -1, which skips the check and leaves the marker
            // hidden.
            int siblingIndex = base.gameObject.transform.parent.GetSiblingIndex()-1;
            if (siblingIndex >= 0)
            {
                FilterOption filterOption = filterDropDown.options[siblingIndex] as FilterOption;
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
            }
            
            objectToShow.SetActive(show);
        }
    }
}
