namespace Pelsara.Pangaea.Client
{
    /// <summary>
    /// How a startup message is dismissed: by its continue button or by a click anywhere.
    /// </summary>
    public enum MessageClickType
    {
        Button,
        Anywhere
    }

    /// <summary>
    /// A startup message from the backend: an image shown at most count times.
    /// </summary>
    public class MessageData
    {
        public string messageId;
        public int count;
        public string img;
        public MessageClickType clickType;
    }
}
