/*
 * Holds the result of a purchase: the product, a success flag and an error message.
 */
namespace Pelsara.Mirage.IAP {
    public class ProductTransaction {
        public IProduct product;
        public bool success;
        public string errorMessage;
    }
}
