/*
 * Runs a whole HTTP exchange over TlsClient from the OpenSSL wrapper inside its constructor and
 * exposes the result as an IHttpWebResponse. Method, target, headers and body are taken from an
 * IHttpWebRequest and passed to TlsClient.CreateRequest. The bytes it produces go to
 * FromRequestBytes, whose result supplies the status and the body kept in a MemoryStream. The
 * TlsClient is disposed when the constructor finishes, so the response keeps only status and body.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using Fenvovan.LORRERIX.OpenSslWrapper;

namespace Fenvovan.LORRERIX.Installers.Common.RestClient.WebRequestFactory
{
    public class TlsHttpWebResponse : IHttpWebResponse, IDisposable
    {
        /// <summary>
        /// Set by InternalTls. GetResponseStream returns this same instance on every call, so all
        /// readers share its position.
        /// </summary>
        MemoryStream _stream;

        public HttpStatusCode StatusCode { get; private set; }

        public void Dispose()
        {
            _stream.Dispose();
        }

        public Stream GetResponseStream()
        {
            return _stream;
        }

        /// <summary>
        /// Takes the root certificate as bytes, while the other constructor takes a path; each
        /// builds and disposes its own TlsClient.
        /// </summary>
        public TlsHttpWebResponse(IHttpWebRequest request, Uri uri, string certHostname, byte[] rootCa)
        {
            using (var client = new TlsClient(rootCa, null))
            {
                InternalTls(client, request, uri, certHostname);
            }
        }

        public TlsHttpWebResponse(IHttpWebRequest request, Uri uri, string certHostname, string rootCaPath)
        {
            using (var client = new TlsClient(rootCaPath, null))
            {
                InternalTls(client, request, uri, certHostname);
            }
        }

        /// <summary>
        /// Expects request.GetRequestStream() to return a MemoryStream holding the full body, since
        /// it is read with ToArray and decoded as UTF-8 text. ContentType is copied into the header
        /// collection because only Headers reaches CreateRequest.
        /// </summary>
        public void InternalTls(TlsClient client, IHttpWebRequest request, Uri uri, string certHostname)
        {
            try
            {
                var proto = uri.Scheme;
                var host = uri.Host;
                var port = uri.Port.ToString();
                // PathAndQuery keeps the query string and excludes the fragment.
                var endpoint = uri.PathAndQuery;
                var bytes = (request.GetRequestStream() as MemoryStream).ToArray();
                var body = Encoding.UTF8.GetString(bytes);
                if (request.ContentType != null)
                {
                    request.Headers.Set(HttpRequestHeader.ContentType, request.ContentType);
                }

                var requestBytes = client.CreateRequest(request.Method, proto, host, port, endpoint, certHostname, body, 
                    request.Headers);
                var response = client.FromRequestBytes(requestBytes);
                // The stream wraps the body's array segment, from Offset for Count bytes, directly
                // without copying it.
                _stream = new MemoryStream(response.Body.Array, response.Body.Offset, response.Body.Count);
                StatusCode = response.StatusCode;
                // Any status other than 200, including other 2xx codes such as 201 or 204, throws
                // TlsHttpException with the status and the body stream, whose text is also put
                // into the message.
                if (StatusCode != HttpStatusCode.OK)
                {
                    throw new TlsHttpException(
                        $"Status code is not ok: [{(int)StatusCode}:{StatusCode}].{Environment.NewLine}Response was: {Encoding.UTF8.GetString(_stream.ToArray())}",
                        StatusCode, _stream);
                }
            }
            catch (OpenSslException)
            {
                throw;
            }
            catch (SEHException)
            {
                throw;
            }
        }
    }
}
