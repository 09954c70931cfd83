namespace Fenvovan.LORRERIX.OpenSslWrapper
{
    /// <summary>
    /// The server's certificate chain failed a check: the result, and the subject and depth of the certificate.
    /// </summary>
    public class OpenSslCertException : OpenSslException
    {
        public readonly X509_Verification_Response Response;
        public readonly string Subject;
        public readonly int Depth;

        public OpenSslCertException(string message, X509_Verification_Response response, string subject, int depth)
            : base(message)
        {
            Response = response;
            Subject = subject;
            Depth = depth;
        }
    }
}
