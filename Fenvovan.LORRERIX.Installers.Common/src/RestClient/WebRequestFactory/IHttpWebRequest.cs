using System.IO;
using System.Net;

namespace Fenvovan.LORRERIX.Installers.Common.RestClient.WebRequestFactory
{
    /// <summary>
    /// The members of HttpWebRequest the REST client uses.
    /// </summary>
    public interface IHttpWebRequest
    {
        string Method { get; set; }
        DecompressionMethods AutomaticDecompression { get; set; }
        CookieContainer CookieContainer { get; set; }
        WebHeaderCollection Headers { get; }
        string ContentType { get; set; }

        Stream GetRequestStream();

        IHttpWebResponse GetResponse();
    }
}
