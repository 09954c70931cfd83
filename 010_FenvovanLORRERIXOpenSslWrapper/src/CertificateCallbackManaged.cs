using System;

namespace Fenvovan.LORRERIX.OpenSslWrapper
{
    /// <summary>
    /// Sees each check of the server's certificate: OpenSSL's verdict, the certificate's depth in the chain (0 is the
    /// server's own), the result (the host name check reports X509_V_ERR_HOSTNAME_MISMATCH at depth 0) and the
    /// context CerificateHelper.GetHostName reads. True accepts; false or an exception ends the handshake, and the
    /// exception comes out of TlsClient.FromRequestBytes.
    /// </summary>
    public delegate bool CertificateCallbackManaged(bool preverify_ok, int depth, X509_Verification_Response x509_response, IntPtr ctx);
}
