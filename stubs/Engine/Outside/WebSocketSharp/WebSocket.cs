// Stand-in for websocket-sharp (the fork with OnHandShakeError and SetUrl): a client over System.Net.WebSockets.
using System;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;

namespace WebSocketSharp
{
    /// <summary>
    /// A WebSocket client. Connect blocks until the handshake ends; messages and the close are
    /// then raised from a receive thread of each connection. Send may be called from any thread.
    /// </summary>
    public class WebSocket
    {
        private readonly object sendLock = new object();
        private Uri url;
        private volatile ClientWebSocket socket;

        public WebSocket(string url)
        {
            SetUrl(url);
        }

        public event EventHandler OnOpen;
        public event EventHandler<CloseEventArgs> OnClose;
        public event EventHandler<ErrorEventArgs> OnError;
        /// <summary>Raised when the server answers the handshake with an HTTP error.</summary>
        public event EventHandler<ErrorEventArgs> OnHandShakeError;
        public event EventHandler<MessageEventArgs> OnMessage;

        /// <summary>The URL of the next Connect; an open connection keeps its own.</summary>
        public void SetUrl(string url)
        {
            this.url = new Uri(url);
        }

        public bool IsConnected
        {
            get { return socket?.State == WebSocketState.Open; }
        }

        public bool IsAlive
        {
            // Only the socket state is checked here, unlike websocket-sharp, where IsAlive sends a
            // ping and waits for the pong.
            get { return IsConnected; }
        }

        public void Connect()
        {
            var client = new ClientWebSocket();
            lock (sendLock)
            {
                var current = socket;
                if (current != null && (current.State == WebSocketState.Open || current.State == WebSocketState.Connecting))
                    return;
                client.Options.CollectHttpResponseDetails = true;
                socket = client;
            }

            try
            {
                client.ConnectAsync(url, CancellationToken.None).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                var handler = client.HttpStatusCode != 0 && client.HttpStatusCode != HttpStatusCode.SwitchingProtocols ? OnHandShakeError : OnError;
                Raise(handler, new ErrorEventArgs(e.Message));
                // A failed connect raises only an error event here and no OnClose, whereas
                // websocket-sharp reports a failed connect through OnClose.
                return;
            }

            Raise(OnOpen, EventArgs.Empty);
            new Thread(() => Receive(client)) { IsBackground = true, Name = "WebSocket receive" }.Start();
        }

        /// <summary>Sends a text frame; throws when the connection is not open.</summary>
        public void Send(string data)
        {
            var client = socket;
            if (client == null || client.State != WebSocketState.Open)
                throw new InvalidOperationException("The current state of the connection is not Open.");
            lock (sendLock)
            {
                client.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(data)), WebSocketMessageType.Text, true, CancellationToken.None).GetAwaiter().GetResult();
            }
        }

        /// <summary>Starts the closing handshake; OnClose follows from the receive thread.</summary>
        public void Close()
        {
            var client = socket;
            if (client == null || client.State != WebSocketState.Open)
                return;
            try
            {
                lock (sendLock)
                    client.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                Raise(OnError, new ErrorEventArgs(e.Message));
            }
        }

        private void Receive(ClientWebSocket client)
        {
            var buffer = new byte[8192];
            var message = new MemoryStream();
            var payload = new PayloadData(1006, string.Empty);
            bool clean = false;
            try
            {
                while (true)
                {
                    WebSocketReceiveResult result = client.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).GetAwaiter().GetResult();
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        payload = new PayloadData((ushort)(result.CloseStatus ?? (WebSocketCloseStatus)1005), result.CloseStatusDescription);
                        clean = true;
                        if (client.State == WebSocketState.CloseReceived)
                            lock (sendLock)
                                client.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).GetAwaiter().GetResult();
                        break;
                    }
                    message.Write(buffer, 0, result.Count);
                    if (!result.EndOfMessage)
                        continue;
                    var args = new MessageEventArgs(Encoding.UTF8.GetString(message.ToArray()));
                    message.SetLength(0);
                    Raise(OnMessage, args);
                }
            }
            catch (Exception e)
            {
                Raise(OnError, new ErrorEventArgs(e.Message));
            }
            client.Dispose();
            Raise(OnClose, new CloseEventArgs(payload) { WasClean = clean });
        }

        /// <summary>A handler's exception is reported through OnError instead of ending the connection.</summary>
        private void Raise<T>(EventHandler<T> handler, T args)
        {
            try
            {
                handler?.Invoke(this, args);
            }
            catch (Exception e)
            {
                if ((object)handler != OnError)
                    Raise(OnError, new ErrorEventArgs(e.Message));
            }
        }

        private void Raise(EventHandler handler, EventArgs args)
        {
            try
            {
                handler?.Invoke(this, args);
            }
            catch (Exception e)
            {
                Raise(OnError, new ErrorEventArgs(e.Message));
            }
        }
    }

    /// <summary>The event data of a received message.</summary>
    public class MessageEventArgs : EventArgs
    {
        internal MessageEventArgs(string data)
        {
            Data = data;
        }

        /// <summary>The message text.</summary>
        public string Data { get; }
    }

    /// <summary>The payload of a close frame: a big-endian status code and a UTF-8 reason.</summary>
    public class PayloadData
    {
        internal PayloadData(ushort code, string reason)
        {
            byte[] text = Encoding.UTF8.GetBytes(reason ?? string.Empty);
            ApplicationData = new byte[2 + text.Length];
            ApplicationData[0] = (byte)(code >> 8);
            ApplicationData[1] = (byte)code;
            text.CopyTo(ApplicationData, 2);
        }

        public byte[] ApplicationData { get; }
    }

    public enum ByteOrder { Little, Big }

    public static class Ext
    {
        public static T[] SubArray<T>(this T[] array, int startIndex, int length)
        {
            var sub = new T[length];
            Array.Copy(array, startIndex, sub, 0, length);
            return sub;
        }

        public static ushort ToUInt16(this byte[] source, ByteOrder sourceOrder)
        {
            return sourceOrder == ByteOrder.Big ? (ushort)(source[0] << 8 | source[1]) : (ushort)(source[1] << 8 | source[0]);
        }
    }
}
