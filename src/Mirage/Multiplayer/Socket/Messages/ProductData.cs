/*
 * A product's integer price and its link string.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class ProductData
    {
        public int price;
        public string link;
    }
}
