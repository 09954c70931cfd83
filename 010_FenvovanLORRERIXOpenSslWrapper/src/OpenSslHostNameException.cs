namespace Fenvovan.LORRERIX.OpenSslWrapper
{
    /// <summary>
    /// The server's certificate is not for the host name asked for; Subject is the certificate's subject.
    /// </summary>
    public class OpenSslHostNameException : OpenSslException
    {
        public readonly string Subject;
        public readonly int Depth;

        public OpenSslHostNameException(string message, string subject, int depth)
            : base(message)
        {
            Subject = subject;
            Depth = depth;
        }
    }
}
