/*
 * Shows the amount of one resource type as localized text while its window is visible.
 */
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;
namespace Pelsara.Mirage.UI.Windows.MainMenu
{
    using Framework.Core;
    using Framework.Localization;
    using Framework.UserInterface;
    using Resources;
    using TMPro;
    using UnityEngine;

    public class CurrencyDisplay : MonoBehaviour, IOnWindowShow, IOnWindowHide
    {
        [SerializeField]
        TextMeshProUGUI amountText;

        [SerializeField]
        ResourceType resourceType;

        ServiceLocator.ServiceReference<ILocalizationService> localization;

        Resource resource
        {
            get
            {
                // Looked up through the serialized resource type on every access rather than
                // stored.
                return resourceType.Resource;
            }
        }

        public void OnWindowHide()
        {
            resource.OnAmountChangedEvent -= Display;
        }

        public void OnWindowShow()
        {
            // Shows the current amount right away instead of waiting for the next change event.
            // The handler is removed again in OnWindowHide.
            resource.OnAmountChangedEvent += Display;
            Display(resource.Amount);
        }

        private void Display(int newAmount)
        {
            amountText.text = localization.Reference.LocalizeNumber(newAmount);
        }
    }
}
