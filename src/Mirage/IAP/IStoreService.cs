using Pelsara.Mirage.Multiplayer;
using Promises;

namespace Pelsara.Mirage.IAP
{
    /// <summary>
    /// The platform store: its prices and real-money purchases, including purchases started from
    /// the store itself (promotional purchases).
    /// </summary>
    public interface IStoreService
    {
        IPromise Initialize(ServerStartupData startupData);
        IPromise Purchase(StoreProduct product);
        bool HasPendingPromotionalPurchase { get; }
        bool TriggerPromotionalPurchaseOnNotification { set; }
        void TriggerPromotionalPurchases();
    }
}
