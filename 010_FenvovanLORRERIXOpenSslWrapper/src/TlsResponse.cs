using System;
using System.Net;

namespace Fenvovan.LORRERIX.OpenSslWrapper
{
    /// <summary>
    /// The answer to a request: its HTTP status, and the body as a segment of the whole response.
    /// </summary>
    public class TlsResponse
    {
        public HttpStatusCode StatusCode { get; }
        public ArraySegment<byte> Body { get; }

        public TlsResponse(HttpStatusCode statusCode, ArraySegment<byte> body)
        {
            StatusCode = statusCode;
            Body = body;
        }
    }
}
