using System;

namespace Fenvovan.LORRERIX.OpenSslWrapper
{
    /// <summary>
    /// A failed exchange: no connection, a root CA that cannot be read, a TLS or HTTP error.
    /// </summary>
    public class OpenSslException : Exception
    {
        public OpenSslException(string message)
            : base(message)
        {
        }
    }
}
