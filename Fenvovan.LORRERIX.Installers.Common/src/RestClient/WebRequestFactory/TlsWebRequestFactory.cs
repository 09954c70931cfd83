/*
 * Factory for TlsHttpWebRequest and TlsWebClient instances that share one certificate host name
 * and root CA. Each created request gets its own fresh, empty header collection.
 */
using System.Net;

namespace Fenvovan.LORRERIX.Installers.Common.RestClient.WebRequestFactory
{
    public class TlsWebRequestFactory : IHttpWebRequestFactory
    {
        public string CertHostname { get; }
        public string RootCaPath { get; }
        public byte[] RootCa { get; }

        public TlsWebRequestFactory(string certHostname, string rootCaPath)
        {
            CertHostname = certHostname;
            RootCaPath = rootCaPath;
        }

        public TlsWebRequestFactory(string certHostname, byte[] rootCa)
        {
            CertHostname = certHostname;
            RootCa = rootCa;
        }

        public IHttpWebRequest Create(string uri)
        {
            // Root CA bytes win when set. Otherwise the path is passed on, even when it is null.
            if (RootCa != null)
                return new TlsHttpWebRequest(uri, CertHostname, RootCa, new WebHeaderCollection());
            return new TlsHttpWebRequest(uri, CertHostname, RootCaPath, new WebHeaderCollection());
        }


        public IWebClient CreateWebClient()
        {
            if(RootCa != null)
                return new TlsWebClient(CertHostname, RootCa);
            return new TlsWebClient(CertHostname, RootCaPath);
        }
    }
}
