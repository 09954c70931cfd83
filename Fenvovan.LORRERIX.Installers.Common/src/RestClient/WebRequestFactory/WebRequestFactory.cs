/*
 * Chooses a request factory by OS version. Older versions get the TLS factory built from the
 * supplied host name and root CA, and newer ones get the framework-backed factory.
 */
using System;
using System.Net;

// ReSharper disable once CheckNamespace
namespace Fenvovan.LORRERIX.Installers.Common.RestClient.WebRequestFactory
{
    public class HttpWebRequestFactory : IHttpWebRequestFactory
    {
        public HttpWebRequestFactory()
        {
            // These ServicePointManager settings are process-wide, so creating this factory
            // affects every later request in the process. If TLS 1.2 cannot be selected, the
            // exception is swallowed and the earlier protocol setting stays.
            ServicePointManager.Expect100Continue = true;

            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            }
            catch
            {
                // ignored
            }
        }

        public IHttpWebRequest Create(string uri)
        {
            return new WrapHttpWebRequest((HttpWebRequest)WebRequest.Create(uri));
        }

        public IWebClient CreateWebClient()
        {
            return new WrapWebClient(new WebClient());
        }
    }

    public static class WebRequestFactory
    {
        public static IHttpWebRequestFactory BestOsMatch(string certHostname, byte[] rootCa)
        {
            Version version = Environment.OSVersion.Version;
            // For example, 6.1 or 5.2 selects the TLS factory, while 6.2 or 10.0 falls through to
            // HttpWebRequestFactory.
            if (version.Major < 6 || (version.Major == 6 && version.Minor <= 1))
               return new TlsWebRequestFactory(certHostname, rootCa);

            return new HttpWebRequestFactory();
        }
    }
}
