using System.Collections.Generic;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer;

namespace Pelsara.Mirage.Shop
{
    /// <summary>
    /// The products on sale, and which offers the player has not seen yet.
    /// </summary>
    public interface IShopService
    {
        void Initialize(ServerStartupData startupData);
        void RemoveProduct(IProduct product);
        IProduct GetProduct(string productId);
        IProduct[] GetAllProducts();
        List<T> GetAllProducts<T>() where T : IProduct;
        bool HasNewOffers();
        bool HasNewTimedProductsAvailable();
        bool HasNewCardOffersAvailable();
        void UpdateTimedProductsSeen();
        void UpdateCardOffersSeen();
    }
}
