/*
 * Shows the convert-cards button only while the collection holds a card at level 5 or higher with
 * experience above zero, and repeats this check each time the window shows. Clicking opens
 * ConvertCardsPopupWindow.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.UI.Windows.Collection;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Buttons
{
    public class ConvertCardsButton : MonoBehaviour, IOnWindowInitialized, IOnWindowShow
    {
        [SerializeField]
        Button button;
        private ServiceReference<ICardCollectionManager> collectionManager = new ServiceReference<ICardCollectionManager>();

        public void OnWindowInitialized(Window window)
        {
            // Added when the window initializes rather than in OnWindowShow, so repeated shows add
            // no extra listeners.
            button.onClick.AddListener(OnClick);
        }

        public void OnWindowShow()
        {
            gameObject.SetActive(collectionManager.Reference.GetAllCards().Any(c => c.Level >= 5 && c.CurrentExperience > 0));
        }

        void OnClick()
        {
            ConvertCardsPopupWindow.Show();
        }
    }
}
