/*
 * Whenever this object is clicked, passes the serialized kingdom to the deck creation window,
 * which it looks up through the window service.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.UI.Windows;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Widgets.Buttons
{
    public class KingdomSelectButton : MonoBehaviour, IPointerClickHandler
    {
        private ServiceReference<IWindowService> windowService = new ServiceReference<IWindowService>();

        [SerializeField]
        private Kingdom kingdom;

        public void OnPointerClick(PointerEventData eventData)
        {
            windowService.Reference.GetWindow<DeckCreationWindow>().SetSelectedKingdom(kingdom);
        }
    }
}
