/*
 * Exception carrying the URL and HTTP status of a failed request; RestClient.DownloadFile throws
 * it, using BadRequest as the code when no HTTP reply was received.
 */
using System;
using System.Net;

namespace Fenvovan.LORRERIX.Installers.Common.Provision
{
    public class RestException : Exception
    {
        public readonly string Url;
        public readonly HttpStatusCode Code;
        public RestException(string url, HttpStatusCode code, string message)
            : base(message)
        {
            Url = url;
            Code = code;
        }
    }

}
