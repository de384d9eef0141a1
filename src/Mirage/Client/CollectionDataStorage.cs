/*
 * Sets up string-valued collection storage under a fixed key when Unity runs load-time
 * initializers.
 */
using Pelsara.Mirage.Data;
using Pelsara.Mirage.Configs.Cards;
using UnityEngine;
using Pelsara.Mirage.Client.Cards;

namespace Pelsara.Mirage.Client
{
    public class CollectionDataStorage : DataStorage<string>
    {
        [RuntimeInitializeOnLoadMethod]
        private static void Initialize()
        {
            Initialize("MIRAGE_COLLECTION_DATA");
        }
    }
}
