/*
 * Web client whose DownloadFile sends one GET through TlsHttpWebRequest. The request carries the
 * client's shared Headers collection and its root CA, as bytes if given and otherwise as the path.
 * The whole response body is then written to a file. The client holds no disposable fields, so
 * Dispose has nothing to release.
 */
using System;
using System.IO;
using System.Net;

namespace Fenvovan.LORRERIX.Installers.Common.RestClient.WebRequestFactory
{
    public class TlsWebClient : IWebClient
    {
        public WebHeaderCollection Headers { get; }
        private string _certHostname { get; }
        private string _rootCaPath { get; }
        private byte[] _rootCa { get; }

        public TlsWebClient(string certHostname,string rootCaPath)
        {
            _certHostname = certHostname;
            _rootCaPath = rootCaPath;
            Headers = new WebHeaderCollection();
        }
        public TlsWebClient(string certHostname,byte[] rootCa)
        {
            _certHostname = certHostname;
            _rootCa = rootCa;
            Headers = new WebHeaderCollection();
        }
       

        public void Dispose()
        {
            
        }

        public void DownloadFile(Uri address, string fileName)
        {
            TlsHttpWebRequest request=null;
            if (_rootCa != null)
                request = new TlsHttpWebRequest(address.OriginalString, _certHostname, _rootCa, Headers);
            else
                request = new TlsHttpWebRequest(address.OriginalString, _certHostname, _rootCaPath, Headers);

            // The response is disposed after the write. The body is copied out of the MemoryStream
            // with ToArray and written in one call, which replaces any existing file at that name.
            using (var webresponse = request.GetResponse())
            {
                var msgStream = webresponse.GetResponseStream() as MemoryStream;
                var bytes = msgStream.ToArray();
                File.WriteAllBytes(fileName,bytes);
            }
        }
    }
}
