using System;

namespace Veldedor.Optimus.Connector.Exceptions
{
    /// <summary>
    /// An error that the controllers answer with its own HTTP status code.
    /// </summary>
    public class HttpException : Exception
    {
        public int HttpErrorCode { get; }

        public HttpException(int httpErrorCode, string message) : base(message)
        {
            HttpErrorCode = httpErrorCode;
        }
    }
}
