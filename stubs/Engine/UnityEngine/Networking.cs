// Stand-in for Unity's WWW and UnityEngine.Networking.UnityWebRequest: real HTTP requests through HttpClient, finished on a later frame.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>A GET (or a POST with data) started at construction; a coroutine yielding it waits until it is done.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly Networking.UnityWebRequest request;

        public WWW(string url) { request = Networking.UnityWebRequest.Get(url); request.SendWebRequest(); }
        public WWW(string url, byte[] postData) { request = new Networking.UnityWebRequest(url, "POST") { body = postData }; request.SendWebRequest(); }

        public string url => request.url;
        public bool isDone => request.isDone;
        /// <summary>
        /// Only 0 or 1 here, while Unity's progress climbs through the download.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public string error => request.error;
        public string text => request.downloadHandler.text;
        public byte[] bytes => request.downloadHandler.data;
        public Texture2D texture { get { var t = new Texture2D(4, 4); return string.IsNullOrEmpty(error) && t.LoadImage(bytes) ? t : null; } }
        public override bool keepWaiting => !isDone;
        public void Dispose() => request.Dispose();
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s);
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal volatile byte[] bytes;
        public byte[] data => bytes;
        public string text => bytes == null ? null : Encoding.UTF8.GetString(bytes);
        public bool isDone => bytes != null;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) : base(false) { webRequest = request; }
        public UnityWebRequest webRequest { get; }
        public override float progress => webRequest.isDone ? 1f : 0f;
    }

    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient();
        private volatile bool done;
        internal byte[] body;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");
        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone => done;
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;

        /// <summary>Sends the request on a worker; the operation completes on the first frame after the answer.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation(this);
            Task.Run(async () =>
            {
                try
                {
                    var message = new HttpRequestMessage(new HttpMethod(method), url);
                    if (body != null) message.Content = new ByteArrayContent(body);
                    using HttpResponseMessage response = await client.SendAsync(message);
                    responseCode = (long)response.StatusCode;
                    if (!response.IsSuccessStatusCode) error = $"HTTP/1.1 {responseCode} {response.ReasonPhrase}";
                    downloadHandler.bytes = await response.Content.ReadAsByteArrayAsync();
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = e.Message;
                    downloadHandler.bytes = new byte[0];
                }
                done = true;
            });
            EnginePlayer.WhenDone(() => done, op.Complete);
            return op;
        }

        /// <summary>
        /// Does nothing here, while Unity's Dispose frees the native resources the request holds.
        /// </summary>
        public void Dispose() { }
    }
}
