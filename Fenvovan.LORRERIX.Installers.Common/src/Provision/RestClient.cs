/*
 * Sends JSON and raw HTTP requests through an IHttpWebRequestFactory and turns most failures into
 * RestResponse values instead of exceptions. Get and Post build a request and hand it to the
 * generic ReadResponse, which deserializes the body with DataContractJsonSerializer. Patch hands
 * its request to the non-generic ReadResponse, which returns the body as RawBytes. An optional
 * cookie, fixed at construction, is attached to Post, Patch and DownloadFile requests.
 * DownloadFile reports failure differently: it throws RestException with the URL and status.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using Fenvovan.LORRERIX.Installers.Common.RestClient;
using Fenvovan.LORRERIX.Installers.Common.RestClient.WebRequestFactory;

namespace Fenvovan.LORRERIX.Installers.Common.Provision
{
    /// <summary>
    /// Holds a response body as a byte array; the constructor stores the given array reference
    /// without copying, so later changes to that array show through Bytes.
    /// </summary>
    public class RawBytes
    {
        public readonly byte[] Bytes;

        public RawBytes(byte[] bytes)
        {
            Bytes = bytes;
        }
    }

    public class RestClient
    {
        public readonly string Host;
        public readonly IHttpWebRequestFactory RequestFactory;
        /// <summary>
        /// Optional cookie as a name/value pair; when set it is sent as a Cookie header
        /// "name=value" on Post, Patch and DownloadFile, never on Get.
        /// </summary>
        public readonly KeyValuePair<string, string>? MidCookie;
        public RestClient(string host, byte[] rootCa, IHttpWebRequestFactory requestFactory = null, KeyValuePair<string, string>? midCookie = null)
        {
            Host = host;
            MidCookie = midCookie;
            // A caller-supplied factory wins; only when none is passed is a factory chosen from
            // rootCa, so rootCa is ignored whenever requestFactory is non-null.
            RequestFactory = requestFactory ?? WebRequestFactory.BestOsMatch(null, rootCa);
            // Runs on every construction, including when a factory is supplied.
            HttpHelpers.SetupCustomSslValidation();
        }

        public RestResponse<TResponse> Get<TResponse>(string url) where TResponse : class
        {
            var request = RequestFactory.Create(url);
            // Lets the response stream arrive already inflated when the server gzip- or
            // deflate-encodes it, so the JSON serializer reads plain text.
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            return ReadResponse<TResponse>(request);
        }

        /// <summary>
        /// Sends the request and maps the outcome. A successful response is deserialized into
        /// TResponse with its status. A WebException carrying a response becomes an error whose
        /// ErrorResponse is the body text, or null if that body cannot be read. A WebException
        /// without a response, and a UriFormatException, become errors with BadRequest as status.
        /// Other exceptions, including a SerializationException from JSON that does not fit
        /// TResponse, propagate to the caller.
        /// </summary>
        public RestResponse<TResponse> ReadResponse<TResponse>(IHttpWebRequest request) where TResponse : class
        {
            try
            {
                var serializer = new DataContractJsonSerializer(typeof (TResponse));
                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                {
                    return new RestResponse<TResponse>((TResponse) serializer.ReadObject(stream), response.StatusCode);
                }
            }
            catch (WebException ex)
            {
                // A response on the exception means a reply was received; its body is kept as text
                // for the caller.
                if (ex.Response != null)
                {
                    var response = ex.Response as HttpWebResponse;
                    try
                    {
                        using (var stream = ex.Response.GetResponseStream())
                        using (var streamReader = new StreamReader(stream))
                        {
                            return new RestResponse<TResponse>(streamReader.ReadToEnd(), ex.Message, response.StatusCode);
                        }
                    }
                    catch (Exception)
                    {
                        // Reading the error body can itself fail; the status and message are still
                        // returned, with ErrorResponse null.
                        return new RestResponse<TResponse>(null, ex.Message, response.StatusCode);
                    }

                }
                // No reply at all: BadRequest (400) is reported as the status, so callers testing
                // for codes of 400 or more, as GetConnectivityStatus does, treat it as a failure.
                return new RestResponse<TResponse>(null, ex.Message, HttpStatusCode.BadRequest);
            }
            catch (UriFormatException ex)
            {
                return new RestResponse<TResponse>(null, ex.Message, HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Same outcome mapping as the generic ReadResponse, but the success body is copied whole
        /// into memory and returned as RawBytes instead of being deserialized; error bodies are
        /// still returned as text.
        /// </summary>
        public RestResponse<RawBytes> ReadResponse(IHttpWebRequest request)
        {
            try
            {
                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                {
                    using (var memoryStream = new MemoryStream())
                    {
                        // The body must be copied here, while the response is open; its stream is
                        // unusable once the using blocks close.
                        stream.CopyTo(memoryStream);
                        return new RestResponse<RawBytes>(new RawBytes(memoryStream.ToArray()), response.StatusCode);
                    }
                }
            }
            catch (WebException ex)
            {
                if (ex.Response != null)
                {
                    var response = ex.Response as HttpWebResponse;
                    try
                    {
                        using (var stream = ex.Response.GetResponseStream())
                        using (var streamReader = new StreamReader(stream))
                        {
                            return
                                new RestResponse<RawBytes>(streamReader.ReadToEnd(), ex.Message, response.StatusCode);
                        }
                    }
                    catch (Exception)
                    {
                        return new RestResponse<RawBytes>(null, ex.Message, response.StatusCode);
                    }

                }
                return new RestResponse<RawBytes>(null, ex.Message, HttpStatusCode.BadRequest);
            }
            catch (UriFormatException ex)
            {
                return new RestResponse<RawBytes>(null, ex.Message, HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Serializes obj as JSON into the request body and reads a JSON TResponse back. The body
        /// must be written and its stream closed before ReadResponse calls GetResponse, which is
        /// why the using block ends first.
        /// </summary>
        public RestResponse<TResponse> Post<T, TResponse>(string url, T obj) where T : class where TResponse : class
        {
            var request = RequestFactory.Create(url);
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            request.Method = "POST";
            request.ContentType = "application/json";

            if (MidCookie.HasValue)
            {
                // The cookie is set both as a raw header and in a CookieContainer scoped to path
                // "/" on the URL's host. new Uri(url) throws UriFormatException for a malformed
                // URL, and this happens outside ReadResponse's handling.
                request.Headers.Set(HttpRequestHeader.Cookie,
                    MidCookie.Value.Key + "=" + MidCookie.Value.Value);
                var container = new CookieContainer();
                container.Add(new Cookie(MidCookie.Value.Key, MidCookie.Value.Value, "/", new Uri(url).Host));
                request.CookieContainer = container;
            }

            var serializer = new DataContractJsonSerializer(typeof (T));
            using (var stream = request.GetRequestStream())
            {
                serializer.WriteObject(stream, obj);
            }
            return ReadResponse<TResponse>(request);
        }

        /// <summary>
        /// Sends a PATCH and returns the reply body as raw bytes. A null obj sends no body at all,
        /// as GetCertificate does; otherwise obj is written as JSON.
        /// </summary>
        public RestResponse<RawBytes> Patch<T>(string url, T obj) where T : class
        {
            var request = RequestFactory.Create(url);
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            request.Method = "PATCH";
            if (MidCookie.HasValue)
            {
                request.Headers.Set(HttpRequestHeader.Cookie,
                    MidCookie.Value.Key + "=" + MidCookie.Value.Value);
                request.ContentType = "application/json";
                var container = new CookieContainer();
                container.Add(new Cookie(MidCookie.Value.Key, MidCookie.Value.Value, "/", new Uri(url).Host));
                request.CookieContainer = container;
            }
            // ReferenceEquals sidesteps any equality overload on T; with null the request stream
            // is never opened.
            if (!ReferenceEquals(obj, null))
            {
                var serializer = new DataContractJsonSerializer(typeof (T));
                using (var stream = request.GetRequestStream())
                {
                    serializer.WriteObject(stream, obj);
                }
            }
            return ReadResponse(request);
        }

        /// <summary>
        /// Resolves realtiveUrl against Host and saves the result to fileInfo's full path through
        /// the factory's web client. A WebException becomes RestException with its HTTP status, or
        /// BadRequest when no HTTP response came back. A TlsHttpException becomes RestException
        /// with its own status. Other exceptions pass through unchanged.
        /// </summary>
        public void DownloadFile(string realtiveUrl, FileInfo fileInfo)
        {
            var uri = new Uri(new Uri(Host), realtiveUrl);
            using (var webClient = RequestFactory.CreateWebClient())
            {
                try
                {
                    if (MidCookie != null)
                    {
                        var cookie = MidCookie.Value.Key + "=" + MidCookie.Value.Value;
                        webClient.Headers.Set(HttpRequestHeader.Cookie, cookie);
                    }
                    webClient.DownloadFile(uri, fileInfo.FullName);
                }
                catch (WebException ex)
                {
                    var response = ex.Response as HttpWebResponse;
                    var statusCode = response != null ? response.StatusCode : HttpStatusCode.BadRequest;
                    throw new RestException(uri.ToString(), statusCode, ex.Message);
                }
                catch (TlsHttpException ex)
                {
                    throw new RestException(uri.ToString(), ex.StatusCode, ex.Message);
                }
            }
        }
    }
}
