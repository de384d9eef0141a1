/*
 * Turns a CHALLENGE_RESPONSE socket message into an IChallengeResponseData by copying the sender
 * id and the cancel flag into a private implementation. ParseMessage does no checks and always
 * returns true.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    public class ChallengeResponseListener : ServerMessageListener<MessageReceiveChallengeResponse, IChallengeResponseData>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.CHALLENGE_RESPONSE; }
        }

        protected override bool ParseMessage(MessageReceiveChallengeResponse message, out IChallengeResponseData friendData)
        {
            friendData = new ChallengeResponseData
            {
                FriendUid = message.from,
                Cancelled = message.cancel
            };

            return true;
        }

        /// <summary>
        /// This type is private, so consumers only ever see it through IChallengeResponseData.
        /// </summary>
        private class ChallengeResponseData : IChallengeResponseData
        {
            public string FriendUid { get; set; }
            public bool Cancelled { get; set; }
        }
    }
}
