using System;
using System.Collections;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Pelsara.Framework.Routines;
using Pelsara.Pangaea.Client.Requests;
using Promises;

namespace Pelsara.Pangaea.Client.Remote
{
    /// <summary>
    /// HTTP client of the backend. A request runs on the thread pool while a routine waits for it,
    /// so promises settle on the main thread. Bodies are JSON of the public fields; a refusal is any
    /// non-2xx status with a body {"code": ErrorCode, "message": text}.
    /// </summary>
    public class RemoteService : IRemoteService
    {
        private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter() }
        };

        public RemoteService(PangaeaSettings settings)
        {
            Settings = settings;
            Token = string.Empty;
        }

        public PangaeaSettings Settings { get; private set; }

        public string Token { get; set; }

        public void DoPostRequest<TResult>(Promise<TResult> promise, string path, object request)
        {
            string url = Settings.GetCurrentEnvironment().Url.TrimEnd('/') + "/" + path;
            string body = JsonSerializer.Serialize(request, request.GetType(), jsonOptions);
            Routine.Start(WaitForReply(promise, Post(url, body)));
        }

        private static async Task<Tuple<int, string>> Post(string url, string body)
        {
            using (var reply = await http.PostAsync(url, new StringContent(body, Encoding.UTF8, "application/json")))
            {
                return Tuple.Create((int)reply.StatusCode, await reply.Content.ReadAsStringAsync());
            }
        }

        private static IEnumerator WaitForReply<TResult>(Promise<TResult> promise, Task<Tuple<int, string>> post)
        {
            // As in Unity, the answer is read on a later frame than the one that sent the request.
            do
            {
                yield return null;
            }
            while (!post.IsCompleted);

            if (post.IsFaulted || post.IsCanceled)
            {
                promise.Reject(ToRequestException(post.Exception == null ? null : post.Exception.GetBaseException()));
                yield break;
            }

            int status = post.Result.Item1;
            string text = post.Result.Item2;
            TResult result;
            try
            {
                if (status < 200 || status >= 300)
                {
                    var error = JsonSerializer.Deserialize<ErrorBody>(string.IsNullOrEmpty(text) ? "{}" : text, jsonOptions);
                    promise.Reject(new RequestException((StatusCode)status, error.message ?? text, (ErrorCode)error.code));
                    yield break;
                }

                result = JsonSerializer.Deserialize<TResult>(text, jsonOptions);
            }
            catch (JsonException exc)
            {
                promise.Reject(new RequestException(StatusCode.UNKOWN, exc.Message));
                yield break;
            }

            promise.Resolve(result);
        }

        /// <summary>
        /// A timeout gives TIMEOUT, an unknown host UNRESOLVED_HOST, any other failure to reach the
        /// backend NONE.
        /// </summary>
        private static RequestException ToRequestException(Exception exc)
        {
            if (exc == null || exc is TaskCanceledException || exc is TimeoutException)
            {
                return new RequestException(StatusCode.TIMEOUT, "The request timed out");
            }

            var socketException = exc as SocketException;
            if (socketException != null && socketException.SocketErrorCode == SocketError.HostNotFound)
            {
                return new RequestException(StatusCode.UNRESOLVED_HOST, exc.Message);
            }

            return new RequestException(StatusCode.NONE, exc.Message);
        }

        private class ErrorBody
        {
            public int code;
            public string message;
        }
    }
}
