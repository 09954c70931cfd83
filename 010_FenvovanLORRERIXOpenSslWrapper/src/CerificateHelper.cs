using System;
using System.Text;

namespace Fenvovan.LORRERIX.OpenSslWrapper
{
    public static class CerificateHelper
    {
        /// <summary>
        /// The subject of the certificate a CertificateCallbackManaged is checking, in OpenSSL's one-line form
        /// (/CN=host); ctx is the callback's.
        /// </summary>
        public static string GetHostName(IntPtr ctx)
        {
            var subject = new StringBuilder(1024);
            NativeMethods.OpenSslWebClientSubject(ctx, subject, subject.Capacity);
            return subject.ToString();
        }
    }
}
