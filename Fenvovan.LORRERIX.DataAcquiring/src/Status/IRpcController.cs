using System;

namespace Fenvovan.LORRERIX.DataAcquiring.Status
{
    /// <summary>
    /// A server that takes control requests for an IStatusEndpoint; disposing it stops the server.
    /// </summary>
    public interface IRpcController : IDisposable
    {
    }
}
