/*
 * Adds nothing; the user products reply reads as UserProductData fields.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageReceiveUserProducts : UserProductData
    {
    }
}
