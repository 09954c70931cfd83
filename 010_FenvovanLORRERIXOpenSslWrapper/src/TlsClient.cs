using System;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace Fenvovan.LORRERIX.OpenSslWrapper
{
    /// <summary>
    /// An HTTPS client over OpenSSL (the native Fenvovan.LORRERIX.Installers.OpenSslWebClient) for systems whose own
    /// TLS is too old. It trusts only the root CA it is given. CreateRequest makes the request bytes and keeps where
    /// they go; FromRequestBytes sends them and returns the response. The certificate callback sees every check of the
    /// server's certificate; without one, a failed check throws OpenSslCertException, or OpenSslHostNameException for
    /// a certificate of another host.
    /// </summary>
    public class TlsClient : IDisposable
    {
        private const int ErrorSize = 512;

        private readonly CertificateCallbackManaged certificateCallback;
        // Kept in a field, so that it lives while native code calls it.
        private readonly NativeMethods.VerifyCallback verifyCallback;
        private IntPtr context;
        private string host;
        private string port;
        private string certHostname;
        private Exception callbackException;

        /// <param name="rootCa">the root CA certificate, DER bytes</param>
        public TlsClient(byte[] rootCa, CertificateCallbackManaged certificateCallback)
            : this(rootCa, null, certificateCallback)
        {
        }

        /// <param name="rootCaPath">a PEM file with the root CA certificate</param>
        public TlsClient(string rootCaPath, CertificateCallbackManaged certificateCallback)
            : this(null, rootCaPath, certificateCallback)
        {
        }

        private TlsClient(byte[] rootCa, string rootCaPath, CertificateCallbackManaged certificateCallback)
        {
            this.certificateCallback = certificateCallback ?? CheckCertificate;
            verifyCallback = Verify;
            var error = new StringBuilder(ErrorSize);
            context = NativeMethods.OpenSslWebClientCreate(rootCa, rootCa?.Length ?? 0, rootCaPath, error, ErrorSize);
            if (context == IntPtr.Zero)
            {
                throw new OpenSslException(error.ToString());
            }
        }

        public byte[] CreateRequest(string method, string scheme, string host, string port, string path)
        {
            return CreateRequest(method, scheme, host, port, path, null, null, null);
        }

        /// <summary>
        /// The HTTP/1.0 request (headers, then the body as UTF-8) for host:port, whose certificate must be one for
        /// certHostname (null: for host). The client always speaks TLS, whatever the scheme.
        /// </summary>
        public byte[] CreateRequest(string method, string proto, string host, string port, string endpoint, string certHostname, string body, WebHeaderCollection headers)
        {
            this.host = host;
            this.port = port;
            this.certHostname = certHostname ?? host;
            var content = Encoding.UTF8.GetBytes(body ?? "");
            var head = new StringBuilder();
            head.AppendFormat("{0} {1} HTTP/1.0\r\nHost: {2}:{3}\r\n", method, endpoint, host, port);
            foreach (var name in headers?.AllKeys ?? new string[0])
            {
                head.AppendFormat("{0}: {1}\r\n", name, headers[name]);
            }
            head.AppendFormat("Content-Length: {0}\r\n\r\n", content.Length);
            return Encoding.UTF8.GetBytes(head.ToString()).Concat(content).ToArray();
        }

        /// <summary>
        /// Sends the request made by CreateRequest and reads the response. Throws what the certificate callback threw,
        /// else OpenSslException when the exchange fails.
        /// </summary>
        public TlsResponse FromRequestBytes(byte[] request)
        {
            var error = new StringBuilder(ErrorSize);
            callbackException = null;
            if (NativeMethods.OpenSslWebClientExchange(context, host, port, certHostname, verifyCallback, request, request.Length,
                    out var response, out var length, out var status, out var bodyOffset, error, ErrorSize) == 0)
            {
                throw callbackException ?? new OpenSslException(error.ToString());
            }
            var bytes = new byte[length];
            Marshal.Copy(response, bytes, 0, length);
            NativeMethods.OpenSslWebClientFree(response);
            return new TlsResponse((HttpStatusCode)status, new ArraySegment<byte>(bytes, bodyOffset, length - bodyOffset));
        }

        public void Dispose()
        {
            if (context != IntPtr.Zero)
            {
                NativeMethods.OpenSslWebClientDestroy(context);
                context = IntPtr.Zero;
            }
        }

        // An exception must not pass through OpenSSL's frames: it is kept for FromRequestBytes and the check fails.
        private int Verify(int preverifyOk, int depth, int error, IntPtr store)
        {
            try
            {
                return certificateCallback(preverifyOk != 0, depth, (X509_Verification_Response)error, store) ? 1 : 0;
            }
            catch (Exception ex)
            {
                callbackException = ex;
                return 0;
            }
        }

        private static bool CheckCertificate(bool preverifyOk, int depth, X509_Verification_Response response, IntPtr ctx)
        {
            if (preverifyOk)
            {
                return true;
            }
            var subject = CerificateHelper.GetHostName(ctx);
            if (depth == 0 && response == X509_Verification_Response.X509_V_ERR_HOSTNAME_MISMATCH)
            {
                throw new OpenSslHostNameException(string.Format("The certificate {0} is not for this host.", subject), subject, depth);
            }
            throw new OpenSslCertException(string.Format("Error in checking certificate chain [{0}] at {1}!", response, subject), response, subject, depth);
        }
    }
}
