/*
 * Reads the certificate common name of a REST host after checking that the host's wellknown
 * endpoint names the updater service. On some Windows versions the request goes through an
 * OpenSSL-based TlsClient, and the name comes from its verify callback. Otherwise WebClient is
 * used, and the name comes from the process-wide validation callback, which stores it in the
 * static CN field. The static constructor installs that callback and TLS 1.2 before any member is
 * used.
 */
namespace Fenvovan.LORRERIX.Installers.Common
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Security;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using System.Security.Cryptography.X509Certificates;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using System.Xml.XPath;
    using Native;
    using OpenSslWrapper;

    public static class HttpHelpers
    {
        #region Static Fields and Constants

        /// <summary>
        /// Written by the validation callback on each certificate check and read by CNProvider; it
        /// is shared by the whole process, so the last check wins.
        /// </summary>
        public static string CN;

        /// <summary>
        /// Captures the text after CN= up to a comma or slash; e.g. the subject CN=alpha, O=beta
        /// yields alpha.
        /// </summary>
        public static Regex CnRegex = new Regex(@"CN=([^,\/]+)");

        #endregion

        #region Public Methods and Operators

        public static string CNProvider() { return CN; }

        /// <summary>
        /// ServicePointManager settings are process-wide. Any exception from setting them is
        /// swallowed, so the callback is still installed.
        /// </summary>
        static HttpHelpers()
        {
            try
            {
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            }
            catch { }
            SetupCustomSslValidation();
        }

        public static string GetCnFromRequest(string restHost, byte[] defaultRootCa)
        {
            var restEndPoint = "/api/v1/wellknown/";

            Version winVer = Environment.OSVersion.Version;
            // The two version parts are compared separately: 6.1 and 5.1 take the OpenSSL path,
            // while 6.2 and 10.0 use WebClient.
            if (winVer.Major <= 6 && winVer.Minor <= 1)
            {
                return GetCnFromRequestOpenSsl(restHost, restEndPoint, defaultRootCa);
            }
            return GetCnFromRequestWindows(restHost, restEndPoint);
        }

        public static string GetCnFromRequestOpenSsl(string restHost, string endpoint, byte[] defaultRootCa)
        {
            string subject = null;
            // Called for each certificate checked, so subject ends up as the name from the last
            // call. A leaf hostname mismatch and any other chain error throw, which ends the
            // request.
            CertificateCallbackManaged verifCallback = delegate(bool preverify_ok, int depth, X509_Verification_Response x509_response, IntPtr ctx)
            {
                subject = OpenSslWrapper.CerificateHelper.GetHostName(ctx);
                if (preverify_ok)
                {
                    return true;
                }
                else if (depth == 0 && x509_response == X509_Verification_Response.X509_V_ERR_HOSTNAME_MISMATCH)
                {
                    throw new OpenSslHostNameException("Unexpected hostname.", subject, depth);
                }
                else
                {
                    throw new OpenSslCertException(string.Format("Error in checking certificate chain [{0}]!", x509_response), x509_response, subject, depth);
                }
            };

            // Slashes at both ends of the host are trimmed, so joining it with the endpoint's
            // leading slash gives a single slash.
            Uri uri = new Uri(restHost.Trim('/') + endpoint);
            using (TlsClient tlsClient = new TlsClient(defaultRootCa, verifCallback))
            {
                try
                {
                    string scheme = uri.Scheme;
                    string hostName = uri.Host;
                    string port = uri.Port.ToString();
                    string path = uri.AbsolutePath;
                    byte[] request = tlsClient.CreateRequest("GET", scheme, hostName, port, path);

                    var response = tlsClient.FromRequestBytes(request);

                    var ser = new DataContractJsonSerializer(typeof(Wellknown));
                    // Reads only the body's slice of the buffer, from its offset for its count.
                    using (var mem = new MemoryStream(response.Body.Array, response.Body.Offset, response.Body.Count))
                    {
                        var wellknown = ser.ReadObject(mem) as Wellknown;
                        if (wellknown.Name != "IPC_UPDATER")
                        {
                            throw new Exception("Expected [UPDATER] but [" + wellknown.Name + "] was returned as service name!");
                        }
                    }
                }
                catch (OpenSslHostNameException ex)
                {
                    // When a hostname mismatch reaches this catch, its subject is used, so a CN is
                    // still returned even though the service name was never checked.
                    subject = ex.Subject;
                }
            }
            // Group 1 is empty when the subject has no CN=, which gives an empty string.
            return CnRegex.Match(subject).Groups[1].Value;
        }

        /// <summary>
        /// The CN is not parsed from the response. DownloadData triggers the validation callback,
        /// which stores the server's CN in the static field that CNProvider returns. For a plain
        /// http URL no certificate is checked, and the previously stored value comes back.
        /// </summary>
        public static string GetCnFromRequestWindows(string restHost, string endpoint)
        {
            using (var client = new WebClient())
            {
                restHost = restHost.Trim('/');
                var url = restHost + endpoint;
                var responseBytes = client.DownloadData(url);
                var ser = new DataContractJsonSerializer(typeof(Wellknown));
                using (var mem = new MemoryStream(responseBytes))
                {
                    var wellknown = ser.ReadObject(mem) as Wellknown;
                    if (wellknown.Name != "IPC_UPDATER")
                    {
                        throw new Exception("Expected [UPDATER] but [" + wellknown.Name + "] was returned as service name!");
                    }

                    return HttpHelpers.CNProvider();
                }
            }
        }

        /// <summary>
        /// Returns the text of the first element the XPath selects. XPathSelectElement returns null
        /// when nothing matches, and .Value then throws.
        /// </summary>
        public static string ReadHostnameFromLorrerix(string xmlPath, string xPath)
        {
            XDocument doc = XDocument.Load(xmlPath);
            return doc.XPathSelectElement(xPath).Value;
        }

        /// <summary>
        /// Clearing the callback restores default validation for the whole process, and the
        /// WebClient path then no longer updates CN.
        /// </summary>
        public static void RevokeCustomSslValidation()
        {
            ServicePointManager.ServerCertificateValidationCallback = null;
        }

        public static void SetupCustomSslValidation()
        {
            ServicePointManager.ServerCertificateValidationCallback =
                (sender, certificate, chain, sslPolicyErrors) =>
                {
                    const string rootCaSerialNumber = "00D32E4FEEF4A2B093";
                    var subject = certificate.Subject;
                    // CN is stored before the accept decision, so it is set even when validation
                    // fails.
                    CN = CnRegex.Match(subject).Groups[1].Value;
                    return DefaultCertificateValidation(sslPolicyErrors, chain, rootCaSerialNumber);
                };
        }

        /// <summary>
        /// Returns null on versions that do not use OpenSSL. Otherwise it returns an Info result
        /// when the library loads, or an Error-level result with the Win32 error code when it does
        /// not; both use code 0.
        /// </summary>
        public static DialogHelper TryLoadOpenSsl()
        {
            Version winVer = Environment.OSVersion.Version;
            if (winVer.Major <= 6 && winVer.Minor <= 1)
            {
                var lib = Kernel32.LoadLibrary("Fenvovan.LORRERIX.Installers.OpenSslWebClient.dll");
                if (lib == IntPtr.Zero)
                {
                    var lastError = Marshal.GetLastWin32Error();
                    return new DialogHelper(
                        0,
                        string.Format("OpenSsl library missing ({0})", lastError),
                        @"OpenSslWebClient (Part0) must be installed on WinXP systems. Unable to locate file Fenvovan.LORRERIX.Installers.OpenSslWebClient.dll",
                        @"Try reinstalling Part0 - MI_Part0_OpenSsl");
                }
                return new DialogHelper(
                    0,
                    "Using OpenSsl library for backward compatibility.",
                    "Windows XP does not support TLS 1.3 connection. Using custom network library instead.",
                    "Nothing to do.", 
                    DialogHelper.Level.Info);
            }

            return null;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Treats the last chain element as the root. It accepts only when that root's serial
        /// number equals the expected one and the system found no policy errors; an empty chain
        /// gives false.
        /// </summary>
        private static bool DefaultCertificateValidation(
            SslPolicyErrors sslPolicyErrors, 
            X509Chain chain, 
            string rootCaSerialNumber)
        {
            var rootElement = chain.ChainElements.Cast<X509ChainElement>().LastOrDefault();
            bool isCustomRootCaProbably = rootElement != null && rootElement.Certificate.SerialNumber == rootCaSerialNumber;
            
            if (isCustomRootCaProbably)
            {
                if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateNotAvailable) != 0)
                {
                    return false;
                }

                // Only a chain that the system trusts, for the host asked: a root with the same serial that is not
                // trusted, or a certificate for another host, fails.
                if (sslPolicyErrors == SslPolicyErrors.None)
                {
                    return true;
                }
            }
      
            return false;
        }

        #endregion

        [DataContract]
        public class Wellknown
        {
            [DataMember(Name = "name")]
            public string Name;
        }
    }
}
