namespace Fenvovan.LORRERIX.DataAcquiring.Ntp
{
    using System;

    /// <summary>
    /// A failed time query. Code holds the kiss-of-death code the server refused with, or null.
    /// </summary>
    public class NtpException : Exception
    {
        public NtpException(string message, Exception innerException, string code)
            : base(message, innerException)
        {
            Code = code;
        }

        public string Code { get; }
    }
}
