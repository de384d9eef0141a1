using Promises;

namespace Pelsara.Pangaea.Client.Remote
{
    /// <summary>
    /// Makes the backend's HTTP requests.
    /// </summary>
    public interface IRemoteService
    {
        /// <summary>
        /// The signed-in user's access token; empty before sign-in.
        /// </summary>
        string Token { get; }

        /// <summary>
        /// Posts the request as JSON to path under the environment's base URL and settles the promise
        /// on the main thread: with the reply read as TResult, or with a RequestException.
        /// </summary>
        void DoPostRequest<TResult>(Promise<TResult> promise, string path, object request);
    }
}
