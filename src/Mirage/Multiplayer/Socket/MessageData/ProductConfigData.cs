/*
 * Settings for one shop product; its type decides whether MessageDataUtility.ParseShopProducts
 * builds a ShopProduct or a StoreProduct.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using UnityEngine.Purchasing;
    using Pelsara.Mirage.IAP;

    public class ProductConfigData
	{
		public TransactionType type;
		public ProductType consumption;
		public ShopCategory category;
		public int order;
		public RewardConfigData rewards;
		public int cost; 
		public string resource;
		public bool isDeck;
		public AvailabilityType at; 
		public ulong ttl;
    }
}
