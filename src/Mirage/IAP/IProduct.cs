using System;
using System.Collections.Generic;
using Pelsara.Mirage.Rewards;
using UnityEngine.Purchasing;

namespace Pelsara.Mirage.IAP
{
    /// <summary>
    /// Anything the shop sells: what it gives, how it is shown and sold, and any sale on it.
    /// </summary>
    public interface IProduct
    {
        string ProductId { get; }
        string Title { get; }
        string Description { get; }
        List<Reward> Rewards { get; }
        ProductType ProductType { get; }
        ShopCategory Category { get; }
        bool Limited { get; }
        DateTime Expiration { get; }
        bool IsDeck { get; }
        bool IsDiscounted { get; }
        string DiscountLabel { get; }
        int DiscountedAmount { get; }
        bool IsBoosted { get; }
        string BoostLabel { get; }
        int BoostedAmount { get; }
        void Initialize();
        void Update(IProduct product);
        Promises.IPromise Purchase();
    }
}
