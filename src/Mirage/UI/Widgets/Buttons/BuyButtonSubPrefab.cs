/*
 * Sub-prefab wrapper that hosts a BuyButton.
 */
using Pelsara.Framework.SubPrefab;

namespace Pelsara.Mirage.UI.Widgets.Buttons
{
    public class BuyButtonSubPrefab : SubPrefab<BuyButton>
    {
    }
}
