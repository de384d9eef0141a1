using System;

namespace Pelsara.Pangaea.Client.Requests
{
    /// <summary>
    /// How a request failed: the HTTP status (or a socket error code) with no answer codes of its
    /// own below 100.
    /// </summary>
    public enum StatusCode
    {
        NONE = 0,
        UNKOWN = 1,
        UNRESOLVED_HOST = 2,
        TIMEOUT = 408,
        SERVICE_UNAVAILABLE = 503
    }

    /// <summary>
    /// The backend's own reason for refusing a request, sent as "code" in the error body.
    /// </summary>
    public enum ErrorCode
    {
        UNKNOWN = 0,
        OBSOLETE_BUILD = 1
    }

    /// <summary>
    /// A failed backend request.
    /// </summary>
    public class RequestException : Exception
    {
        public RequestException(StatusCode type, string message, ErrorCode errorCode = ErrorCode.UNKNOWN) : base(message)
        {
            Type = type;
            ErrorCode = errorCode;
        }

        public StatusCode Type { get; private set; }

        public ErrorCode ErrorCode { get; private set; }
    }
}
