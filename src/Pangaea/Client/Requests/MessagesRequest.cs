namespace Pelsara.Pangaea.Client.Requests
{
    /// <summary>
    /// Body of the startup messages request.
    /// </summary>
    public class MessagesRequest
    {
        public string token;

        public MessagesRequest(string token)
        {
            this.token = token;
        }
    }

    /// <summary>
    /// Reply of the startup messages request: the messages to show, in order.
    /// </summary>
    public class MessagesResult
    {
        public MessageData[] msgs = new MessageData[0];
    }
}
