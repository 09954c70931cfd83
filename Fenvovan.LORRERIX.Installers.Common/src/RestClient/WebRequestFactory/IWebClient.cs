using System;
using System.Net;

namespace Fenvovan.LORRERIX.Installers.Common.RestClient.WebRequestFactory
{
    public interface IWebClient : IDisposable
    {
        WebHeaderCollection Headers { get; }

        void DownloadFile(Uri address, string fileName);
    }
}
