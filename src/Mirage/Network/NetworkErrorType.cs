namespace Pelsara.Mirage.Exceptions
{
    /// <summary>
    /// Error codes the game server sends in its error replies (see ObbetroClientEventManager.ErrorEvent).
    /// </summary>
    public enum NetworkErrorType
    {
        UNKNOWN = 0,
        MESSAGE_UNKNOWN = 1,
        MIRAGE_GAMEPLAY_UNKNOWN_MATCH = 100,
        MIRAGE_STORE_RECEIPT_INVALID = 200,
        MIRAGE_STORE_UNSUPPORTED_PRODUCT = 201,
        MIRAGE_STORE_UNSUPPORTED_STORE = 202,
        MIRAGE_STORE_NO_REWARD = 203,
        MIRAGE_ALREADY_PURCHASED = 204,
        MIRAGE_PURCHASE_LIMIT = 205,
        STEAM_UNKNOWN_PRODUCT = 210,
        STEAM_STORE_ERROR = 211
    }
}
