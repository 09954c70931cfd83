/*
 * Adapts WebClient to IWebClient, forwarding header access, file downloads and disposal to the
 * wrapped instance.
 */
using System;
using System.Net;

namespace Fenvovan.LORRERIX.Installers.Common.RestClient.WebRequestFactory
{
    public class WrapWebClient : IWebClient, IDisposable
    {
        WebClient _webClient;

        /// <summary>
        /// Returns the live header collection, so headers set on it, such as DownloadFile's cookie,
        /// apply to the next download.
        /// </summary>
        public WebHeaderCollection Headers
        {
            get { return _webClient.Headers; }
        }

        public WrapWebClient(WebClient webClient)
        {
            _webClient = webClient;
        }

        public void Dispose()
        {
            _webClient.Dispose();
        }

        public void DownloadFile(Uri address, string fileName)
        {
            _webClient.DownloadFile(address, fileName);
        }
    }
}
