using System;

namespace Assets.Scripts.Framework.HttpServer
{
    /// <summary>
    /// Thrown by a request handler to answer with the given HTTP status code.
    /// </summary>
    public class HttpException : Exception
    {
        public int ErrorCode { get; private set; }

        public HttpException(int errorCode, string message)
            : base(message)
        {
            ErrorCode = errorCode;
        }
    }
}
