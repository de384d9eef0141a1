/*
 * Defines the receipt types. UnityReceiptData holds a store name, a transaction id and a payload,
 * and GetReceiptData combines them with a product id into a ReceiptData. ReceiptData can also be
 * built from a product id alone, with a fixed store, transaction id and payload.
 */
namespace Pelsara.Mirage.IAP {

    public class UnityReceiptData {
        public string Store;
        public string TransactionID;
        public string Payload;

        public UnityReceiptData(string store, string transactionID, string payload) {
            Store = store;
            TransactionID = transactionID;
            Payload = payload;
        }

        /// <summary>
        /// Copies the three stored values into a new ReceiptData together with the given product
        /// id.
        /// </summary>
        public ReceiptData GetReceiptData(string productId) {
            return new ReceiptData(Store, TransactionID, Payload, productId);
        }
    }

    public class ReceiptData {
        public string store;
        public string transactionId;
        public string payload;
        public string productId;

        /// <summary>
        /// Store, transaction id and payload are set to fixed literals, and only productId comes
        /// from the caller.
        /// </summary>
        public ReceiptData(string productId) {
            this.store = "fake";
            this.transactionId = "Empty";
            this.payload = "{ \"this\" : \"is a fake receipt\" }";
            this.productId = productId;
        }

        public ReceiptData(string store, string transactionId, string payload, string productId) {
            this.store = store;
            this.transactionId = transactionId;
            this.payload = payload;
            this.productId = productId;
        }
    }

}
