namespace Fenvovan.LORRERIX.Installers.Common.RestClient.WebRequestFactory
{
    /// <summary>
    /// Makes the requests and web clients of one transport: the platform's HttpWebRequest or the
    /// TLS path.
    /// </summary>
    public interface IHttpWebRequestFactory
    {
        IHttpWebRequest Create(string uri);

        IWebClient CreateWebClient();
    }
}
