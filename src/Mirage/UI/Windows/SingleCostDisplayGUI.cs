/*
 * Shows a price in gold or wildcards and colors it by whether the player can afford it. Each Show
 * call reads the player's balance from the resource service.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Resources;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
    public class SingleCostDisplayGUI : MonoBehaviour
    {
        enum Type
        {
            Gold,
            Wildcards,
        }
        
        [SerializeField] Image icon = null;
        [SerializeField] TextMeshProUGUI amountText = null;
        [SerializeField] Type currenctyType = 0;
        [SerializeField] Color insufficientFundsTextColor = Color.white;
        [SerializeField] Color sufficientFundsTextColor = Color.white;

        int playerAmount = 0;
        int displayAmount = 0;
        
        ServiceReference<IResourceService> resourceService = null;

        public void Show(int amount)
        {
            // A zero or negative amount hides the display, but the fields below are still updated.
            gameObject.SetActive(amount > 0);

            this.playerAmount = currenctyType == Type.Gold ?
               resourceService.Reference.GetAmount<Gold>() :
               resourceService.Reference.GetAmount<WildCard>();
            this.displayAmount = amount;
            
            // For example, a balance of 50 against a price of 100 gives the insufficient text
            // color and a half-transparent icon; a balance of exactly 100 counts as enough.
            amountText.color = playerAmount < displayAmount ?
                insufficientFundsTextColor :
                sufficientFundsTextColor;

            icon.color = playerAmount < displayAmount ?
                new Color(1, 1, 1, 0.5f) :
                Color.white;

            amountText.text = displayAmount.ToString();
        }
    }
}
