/*
 * Holds the settings of one request: URL, headers, method (GET unless changed), an expected
 * certificate host name, and a root CA given either as bytes or as a file path. The request does
 * no I/O itself. GetResponse builds a TlsHttpWebResponse and passes the request itself as the
 * first argument. Any body must be written to the stream from GetRequestStream before GetResponse
 * is called.
 */
using System;
using System.IO;
using System.Net;

namespace Fenvovan.LORRERIX.Installers.Common.RestClient.WebRequestFactory
{
    public class TlsHttpWebRequest : IHttpWebRequest
    {
        public string Method { get; set; }
        public DecompressionMethods AutomaticDecompression { get; set; }
        public CookieContainer CookieContainer { get; set; }
        public WebHeaderCollection Headers { get; set; }
        public string ContentType { get; set; }
        public string Url { get; set; }
        public string CertHostname { get; set; }
        public string RootCaPath { get; private set; }
        public byte[] RootCa { get; private set; }

        /// <summary>
        /// Lazily created body buffer. Every GetRequestStream call returns this same instance, so
        /// repeated writes accumulate.
        /// </summary>
        private MemoryStream _stream { get; set; }

        public TlsHttpWebRequest(string url, string certHostname, byte[] rootCa, WebHeaderCollection headers)
        {
            Url = url;
            CertHostname = certHostname;
            Headers = headers;
            Method = "GET";
            RootCa = rootCa;
        }
        public TlsHttpWebRequest(string url, string certHostname,string rootCaPath,WebHeaderCollection headers)
        {
            Url = url;
            CertHostname = certHostname;
            Headers =headers;
            Method = "GET";
            RootCaPath = rootCaPath;
        }

        public Stream GetRequestStream()
        {
            if(_stream == null)
                _stream = new MemoryStream();
            return _stream;
        }

        public IHttpWebResponse GetResponse()
        {
           var uriObject = new Uri(Url);
            // Bytes take precedence. The path overload is used only when no byte array was
            // supplied, which is always the case after the path constructor.
            if(RootCa == null)
                return new TlsHttpWebResponse(this, uriObject, CertHostname,RootCaPath);
            return new TlsHttpWebResponse(this, uriObject, CertHostname, RootCa);
        }
    }
}
