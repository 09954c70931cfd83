/*
 * Posts JSON reports to an HTTPS endpoint, authenticating with a client certificate. The
 * constructor fixes the host, endpoint and serializer settings and sets process-wide TLS options.
 * Post serializes a dictionary, sends it synchronously and logs failures through the error logger
 * rather than rethrowing them.
 */
using Fenvovan.LORRERIX.Mic;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Fenvovan.LORRERIX.Mic.Services
{
    public class HttpClient : IHttpClient
    {
        private readonly JsonSerializerSettings _jsonSerializerSettings;

        public readonly IMicErrorLogger MicErrorLogger;

        public readonly X509Certificate2 Certificate;
        public readonly string Hostname;
        public readonly string Endpoint;

        public HttpClient(IMicErrorLogger micErrorLogger, X509Certificate2 certificate, string hostname, string endpoint)
        {
            MicErrorLogger = micErrorLogger;
            Certificate = certificate;
            // Every occurrence of "data" in the given host name becomes "provisioning"; for
            // example, "data-host" becomes "provisioning-host".
            Hostname = hostname.Replace("data", "provisioning");
            Endpoint = endpoint;
            _jsonSerializerSettings = JsonSerializerService.GetSerializerSettings();

            try
            {
                // ServicePointManager settings are static, so they apply to every HttpWebRequest
                // in the process, not just this client. If setting them fails, the error is logged
                // and construction still completes.
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            }
            catch (Exception ex)
            {
                micErrorLogger.Log("Can not set default TLS protocol to 1.2 or newer", ex);
            }
        }

        public void Post(Dictionary<string, object> message)
        {
            // The URL is the host and endpoint joined with slashes and always ends in a trailing
            // slash.
            string url = "https://" + Hostname + "/" + Endpoint + "/";

            try
            {
                string json = JsonConvert.SerializeObject(message, _jsonSerializerSettings);

                byte[] data = Encoding.UTF8.GetBytes(json);

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json";
                // ContentLength is the UTF-8 byte count rather than the string length, so
                // multi-byte characters in the JSON are counted correctly.
                request.ContentLength = data.Length;
                request.ClientCertificates.Add(Certificate);
                request.ReadWriteTimeout = 10000; // Total timeout is readwrite 10 sec

                request.Timeout = 10000; // Total timeout is also 10 sec)

                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }

                // The response is disposed so its connection is free for the next post; a
                // non-success status surfaces as a WebException caught below.
                using (request.GetResponse())
                {
                }
            }
            catch (WebException ex)
            {
                // A WebException without a response means no reply arrived, as with a timeout or a
                // connection failure, so only the exception is logged.
                if (ex.Response == null)
                {
                    MicErrorLogger.Log("Error at sending report to CLM-SC", ex);
                    return;
                }

                // https://stackoverflow.com/questions/692111/generic-http-request-and-getting-underlying-wwwexception-response
                string text;
                // When a response exists, the server's body text is logged instead, so an error
                // status carries the server's explanation into the log.
                using (var reader = new StreamReader(ex.Response.GetResponseStream()))
                {
                    text = reader.ReadToEnd();
                }
                MicErrorLogger.Log("Error at sending report to CLM-SC: " + text);
            }
            catch (Exception ex)
            {
                MicErrorLogger.Log("Error at sending report to CLM-SC", ex);
            }
        }
    }
}
