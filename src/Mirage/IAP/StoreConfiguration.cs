/*
 * An asset, creatable from Unity's Create menu, that holds the in-app product list and two Android
 * public keys. It returns product id arrays and the key chosen by useProductionKeys.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Serialization;

namespace Pelsara.Mirage.IAP
{
    [CreateAssetMenu]
    public class StoreConfiguration : ScriptableObject
    {
        /// <summary>
        /// FormerlySerializedAs lets Unity load data saved under the field name iosBundles into
        /// this field.
        /// </summary>
        [SerializeField, FormerlySerializedAs("iosBundles")]
        private ProductInfo[] bundles;

        /// <summary>
        /// This field is not serialized and is never set here, so it stays false and
        /// GetAndroidPublicKey returns the debug key.
        /// </summary>
        bool useProductionKeys;

        [SerializeField]
        string androidPublicKeyProduction;

        [SerializeField]
        string androidPublicKeyDebug;

        public string AndroidPublicKeyProduction
        {
            get { return androidPublicKeyProduction; }
        }

        public string AndroidPublicKeyDebug
        {
            get { return androidPublicKeyDebug; }
        }

        public ProductInfo[] ProductBundles => bundles;

        public string GetAndroidPublicKey()
        {
            return useProductionKeys ? androidPublicKeyProduction : androidPublicKeyDebug;
        }

        /// <summary>
        /// Both id getters read the same bundles array, one id per entry in order.
        /// </summary>
        public string[] GetiOSBundleIds()
        {
            string[] ids = new string[bundles.Length];
            for(int i = 0; i < ids.Length; i++)
            {
                ids[i] = bundles[i].ProductId;
            }
            return ids;
        }

        public string[] GetAndroidBundleIds()
        {
            string[] ids = new string[bundles.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                ids[i] = bundles[i].ProductId;
            }
            return ids;
        }
    }
}
