/*
 * Requests one reward by id; the body holds that id under "rewardId".
 */
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendGetReward : Pelsara.Obbetro.Messages.BaseSocketMessage
    {
        public MessageSendGetReward(string rewardId)
        {
            var rootObject = new JSONObject();

            rootObject.AddField("rewardId", rewardId);
            this.data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 1070; }
        }
    }
}
