namespace System.Net
{
    /// <summary>
    /// An error to answer over HTTP: the web handlers catch it and reply with StatusCode and
    /// Message. Without a message, the status name (e.g. "NotFound") is the message.
    /// </summary>
    public class WebProtocolException : Exception
    {
        public WebProtocolException(HttpStatusCode statusCode)
            : this(statusCode, statusCode.ToString())
        {
        }

        public WebProtocolException(HttpStatusCode statusCode, string message)
            : base(message)
        {
            StatusCode = statusCode;
        }

        public WebProtocolException(HttpStatusCode statusCode, string message, Exception innerException)
            : base(message, innerException)
        {
            StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode { get; private set; }
    }
}
