namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    /// <summary>
    /// Type ids of the messages the game server sends. A reply to a request carries the id of the
    /// MessageSend* that asked for it; messages the server sends unasked have ids of their own.
    /// </summary>
    public enum SocketReceiveMessageType
    {
        SERVER_TIME = 20,
        STARTUP_DATA = 40,
        DECK_CREATED = 41,
        PLAYER_GAME_INFO = 45,
        MATCHMAKING_START = 50,
        MATCHMAKING_CANCEL = 51,
        MATCH_START = 52,
        CARD_FUSED = 70,
        CARD_UNLOCKED = 71,
        CARDS_CONVERTED = 72,
        MATCH_RESULT = 80,
        MATCH_RESUME = 85,
        MATCH_EMOTE = 86,
        SHOP_BUY = 100,
        SHOP_BUY_CARD = 101,
        STORE_STEAM_REQUEST = 103,
        STORE_PURCHASE = 105,
        SHOP_USER_PRODUCTS = 108,
        SHOP_PRODUCTS = 109,
        QUEST_COMPLETE = 110,
        QUEST_CANCEL = 112,
        QUEST_GET = 114,
        QUEST_REFRESH = 116,
        FRIEND_UPDATES = 130,
        FRIEND_STATUS_UPDATE = 131,
        FRIEND_FOUND = 132,
        FRIEND_REQUEST = 133,
        FRIEND_ACCEPT = 134,
        FRIEND_UNFRIEND = 137,
        CHALLENGE_FRIEND = 140,
        CHALLENGE_RESPONSE = 141,
        AD_REWARD = 220,
        KONG_LOGIN_REWARD = 221,
        RECEIVE_REWARD = 1070,
        RECEIVE_CARDS = 1071,
        RECEIVE_RESOURCES = 1072
    }
}
