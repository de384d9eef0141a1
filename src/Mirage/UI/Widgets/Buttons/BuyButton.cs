/*
 * Fills a purchase button's price label, currency icon and discount markers for one product,
 * choosing the layout from the product's runtime type. Store products show their localized price
 * string. Shop products show a resource cost with an optional discount. Daily offers show a
 * resource cost or a sold-out state. The old-price and discount widgets are optional and
 * null-checked, while the button and price field are used in every branch.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.IAP;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Pelsara.Framework.Localization.UI;

namespace Pelsara.Mirage.UI.Widgets.Buttons
{
    public class BuyButton : MonoBehaviour
    {
        private ServiceReference<IAudioService> audioManager = new ServiceReference<IAudioService>();
        private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();
        [SerializeField]
        private Button button;
        public Button Button { get { return button; } }
        [SerializeField]
        private TextMeshProUGUI moneyField;
        [SerializeField]
        private Image currencyIcon;
        [SerializeField]
        private GameObject oldPrice;
        [SerializeField]
        private TextMeshProUGUI oldPriceLabel;
        [SerializeField]
        private GameObject discountIcon;
        [SerializeField]
        private TextMeshProUGUI discountLabel;
        private LocalizationKey buyKey = new LocalizationKey("shop_buy");

        public void Display(IProduct Item)
        {
            // Reset first because a sold-out daily offer disables the button, and the same button
            // can later show another product. Product types outside the three branches get only
            // this step.
            button.interactable = true;

            if (Item is StoreProduct)
            {
                var pricedItem = Item as StoreProduct;

                // An empty price string falls back to the localized "shop_buy" text.
                if (!string.IsNullOrEmpty(pricedItem.LocalizedPrizeString))
                    moneyField.text = pricedItem.LocalizedPrizeString;
                else
                    moneyField.text = buyKey.Localize();

                if (oldPrice != null)
                {
                    oldPrice.SetActive(false);
                }
                if(discountIcon != null)
                {
                    discountIcon.SetActive(false);
                }
            }
            else if (Item is ShopProduct)
            {

                var buyableItem = Item as ShopProduct;

                // Looks up the resource the shop product is priced in, to get its icon and name.
                var res = Framework.Core.ServiceLocator.Service<Resources.IResourceService>.Instance.GetResource(buyableItem.Resource);
                currencyIcon.sprite = res.GetSprite();
                currencyIcon.gameObject.SetActive(currencyIcon.sprite != null);
                // Example: a Cost of 100 discounted to 80 shows 80 in the price field and 100 on
                // the visible old-price label. Without a discount, the old price and discount icon
                // are hidden.
                string cost = localization.Reference.LocalizeNumber(Item.IsDiscounted ? Item.DiscountedAmount : buyableItem.Cost);
                // Without an icon sprite, the resource name follows the number; for example, a
                // cost of 500 shows "500" followed by the name.
                if (currencyIcon.sprite == null)
                    moneyField.text = string.Format("{0} {1}", cost, res.Name);
                else
                    moneyField.text = cost;

                //Disable old price if product is not discounted
                if (oldPrice != null)
                {
                    oldPrice.SetActive(Item.IsDiscounted);
                }
                if (oldPriceLabel != null)
                {
                    // The old price uses plain ToString, not the locale-aware number formatting.
                    oldPriceLabel.text = buyableItem.Cost.ToString();
                }
                //Disable discount icon if product is not discounted
                if (discountIcon != null)
                {
                    discountIcon.SetActive(Item.IsDiscounted);
                }
                if (discountLabel != null)
                {
                    discountLabel.text = Item.DiscountLabel;
                }
            }
            else if (Item is DailyOffer)
            {
                var dailyOffer = Item as DailyOffer;

                var res = Framework.Core.ServiceLocator.Service<Resources.IResourceService>.Instance.GetResource(dailyOffer.Resource);

                // At the purchase limit the icon hides, the button is disabled and the label shows
                // the localized "shop_soldout" text.
                if (dailyOffer.MaxReached)
                {
                    currencyIcon.gameObject.SetActive(false);
                    button.interactable = false;
                    moneyField.text = localization.Reference.GetString("shop_soldout");
                }
                else
                {
                    currencyIcon.sprite = res.GetSprite();
                    currencyIcon.gameObject.SetActive(currencyIcon.sprite != null);
                    string cost = localization.Reference.LocalizeNumber(dailyOffer.Cost);
                    if (currencyIcon.sprite == null)
                        moneyField.text = string.Format("{0} {1}", cost, res.Name);
                    else
                        moneyField.text = cost;
                }

                //Disable old price if product is not discounted
                if (oldPrice != null)
                {
                    // Daily offers never show discount markers.
                    oldPrice.SetActive(false);
                }
                //Disable discount icon if product is not discounted
                if (discountIcon != null)
                {
                    discountIcon.SetActive(false);
                }
            }
        }
    }
}
