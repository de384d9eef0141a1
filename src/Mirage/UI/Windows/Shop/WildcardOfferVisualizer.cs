/*
 * Displays a wildcard offer through the daily offer base, then passes the same offer to the
 * button's Display.
 */
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.UI.Widgets.Buttons;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Shop
{
    public class WildcardOfferVisualizer : DailyOfferVisualizer<WildcardOffer>
    {
        protected override void OnDisplay()
        {
            base.OnDisplay();
            
            button.Instance.Display(Item);
        }
    }
}
