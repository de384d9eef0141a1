/*
 * User shop state that MessageDataUtility.ParseShopProducts turns into offers, products and
 * consumed ids.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using Pelsara.Mirage.IAP;
    using System.Collections.Generic;

    public class UserProductData
    {
        public string[] consumed;
        public DailyOfferData[] offers;
        public Dictionary<string, ProductConfigData> limited;
    }

    /// <summary>
    /// The type picks CardOffer or WildcardOffer in ParseShopProducts; other types leave that slot
    /// null.
    /// </summary>
    public class DailyOfferData
    {
        public int cost;
        public string resource;
        public string cardId;
        public DailyOfferType type;
        public bool maxReached;
    }
}
