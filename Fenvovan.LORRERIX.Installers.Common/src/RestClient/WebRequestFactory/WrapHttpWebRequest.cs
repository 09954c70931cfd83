/*
 * Adapts HttpWebRequest to IHttpWebRequest by forwarding each property and method to the wrapped
 * instance, which lets RestClient handle it like any other IHttpWebRequest.
 */
using System.IO;
using System.Net;

namespace Fenvovan.LORRERIX.Installers.Common.RestClient.WebRequestFactory
{
    public class WrapHttpWebRequest : IHttpWebRequest
    {
        readonly HttpWebRequest _request;

        public WrapHttpWebRequest(HttpWebRequest request)
        {
            _request = request;
        }

        public string Method
        {
            get { return _request.Method; }
            set { _request.Method = value; }
        }

        public DecompressionMethods AutomaticDecompression
        {
            get { return _request.AutomaticDecompression; }
            set { _request.AutomaticDecompression = value; }
        }

        public CookieContainer CookieContainer
        {
            get { return _request.CookieContainer; }
            set { _request.CookieContainer = value; }
        }

        public WebHeaderCollection Headers
        {
            get { return _request.Headers; }
            set { _request.Headers = value; }
        }

        public string ContentType
        {
            get { return _request.ContentType; }
            set { _request.ContentType = value; }
        }

        /// <summary>
        /// For HttpWebRequest, Method must be set before this call, and the body stream must be
        /// written and closed before GetResponse.
        /// </summary>
        public Stream GetRequestStream()
        {
            return _request.GetRequestStream();
        }

        /// <summary>
        /// Wraps the reply in WrapHttpWebResponse. HttpWebRequest.GetResponse throws WebException
        /// for error statuses, which RestClient.ReadResponse then maps.
        /// </summary>
        public IHttpWebResponse GetResponse()
        {
            return new WrapHttpWebResponse((HttpWebResponse)_request.GetResponse());
        }
    }
}
