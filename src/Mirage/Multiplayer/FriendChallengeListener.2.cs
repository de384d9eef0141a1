using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    /// <summary>
    /// Turns an incoming friend challenge into its token, the challenger's uid and the game mode.
    /// </summary>
    public class FriendChallengeListener : ServerMessageListener<MessageReceiveChallengeFriend, IFriendChallengeData>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.CHALLENGE_FRIEND; }
        }

        protected override bool ParseMessage(MessageReceiveChallengeFriend message, out IFriendChallengeData friendData)
        {
            // The token is copied as sent, so any later reply to this challenge gets it unchanged.
            friendData = new FriendChallengeData
            {
                Token = message.token,
                FriendUid = message.from,
                Mode = message.mode
            };            
            return true;
        }

        /// <summary>
        /// Private holder, so handlers see only the read side through the interface.
        /// </summary>
        private class FriendChallengeData : IFriendChallengeData
        {
            public string Token { get; set; }
            public string FriendUid { get; set; }
            public string Mode { get; set; }
        }
    }
}
