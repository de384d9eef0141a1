/*
 * Holds serializable store product data (ids, title, price, description, currency code and product
 * type) for Unity serialization. ProductId returns the iOS id field. Purchase always returns a
 * promise already rejected with NotSupportedException.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.IAP;
using Promises;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Serialization;

namespace Pelsara.Mirage.IAP {
    [System.Serializable]
    public class ProductInfo {
        /// <summary>
        /// FormerlySerializedAs lets data saved under the old field name "productId" load into this
        /// field.
        /// </summary>
        [SerializeField, FormerlySerializedAs("productId")]
        private string iosProductId;
        [SerializeField]
        private string androidProductId;
        [SerializeField]
        private string title;
        [SerializeField]
        private string price;
        [SerializeField]
        private string description;
        [SerializeField]
        private string currencyCode;
        [SerializeField]
        private ProductType type;

        /// <summary>
        /// NonSerialized keeps the service reference out of the serialized data.
        /// </summary>
        [System.NonSerialized]
        private ServiceReference<IStoreService> storeService;

        public string ProductId { get { return iosProductId; } }
        public string Title { get { return title; } set { title = value; } }
        public string Price { get { return price; } set { price = value; } }
        /// <summary>
        /// Combines currency and price with a space; "USD" and "4.99" give "USD 4.99".
        /// </summary>
        public string PriceString { get { return CurrencyCode + " " + Price; } }
        public string Description { get { return description; } set { description = value; } }
        public string CurrencyCode { get { return currencyCode; } set { currencyCode = value; } }
        public ProductType Type { get { return type; } set { type = value; } }

        public Promises.IPromise<ProductTransaction> Purchase() {
            return Promises.Promise<ProductTransaction>.Rejected(new System.NotSupportedException());
        }

    }
}
