/*
 * Activates objectToShow on each window show when the shop service reports new offers, and
 * deactivates it otherwise; it is not updated again until the next show.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Shop;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class ShowOnShopOffer : MonoBehaviour, IOnWindowShow
    {
        private ServiceReference<IShopService> shopService;

        [SerializeField]
        private GameObject objectToShow;
        
        public void OnWindowShow()
        {
            objectToShow.SetActive(shopService.Reference.HasNewOffers());
        }
    }
}
