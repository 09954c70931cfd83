/*
 * Adapts HttpWebResponse to IHttpWebResponse and disposes the wrapped response once.
 */
using System;
using System.IO;
using System.Net;

namespace Fenvovan.LORRERIX.Installers.Common.RestClient.WebRequestFactory
{
    public class WrapHttpWebResponse : IHttpWebResponse, IDisposable
    {
        HttpWebResponse _response;

        public WrapHttpWebResponse(HttpWebResponse response)
        {
            _response = response;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clearing _response makes a second Dispose a no-op; after disposal GetResponseStream and
        /// StatusCode cannot be used because the field is null.
        /// </summary>
        void Dispose(bool disposing)
        {
            if (disposing && _response != null)
            {
                _response.Dispose();
                _response = null;
            }
        }

        public Stream GetResponseStream()
        {
            return _response.GetResponseStream();
        }

        public HttpStatusCode StatusCode
        {
            get { return _response.StatusCode; }
        }
    }
}
