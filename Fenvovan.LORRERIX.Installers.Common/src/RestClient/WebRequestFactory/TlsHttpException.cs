/*
 * Exception that carries the HTTP status code and the response body stream of a failed request, so
 * a caller can read both after catching it.
 */
using System;
using System.IO;
using System.Net;

namespace Fenvovan.LORRERIX.Installers.Common.RestClient.WebRequestFactory
{
    public class TlsHttpException : Exception
    {
        public Stream ResponseStream { get; }
        public HttpStatusCode StatusCode { get; }

        public TlsHttpException(string message, HttpStatusCode code, Stream stream) : base(message)
        {
            StatusCode = code;
            ResponseStream = stream;
        }
    }
}
