/*
 * The shop config is itself a dictionary of product settings by string key.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using Pelsara.Mirage.IAP;
    using System.Collections.Generic;

    public class ShopConfigData : Dictionary<string, ProductConfigData>
	{
    }
}
