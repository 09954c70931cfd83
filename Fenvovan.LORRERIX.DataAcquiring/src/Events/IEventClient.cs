using System;

namespace Fenvovan.LORRERIX.DataAcquiring.Events
{
    /// <summary>
    /// Forwards the HMI events to the message client; the status reports its state.
    /// </summary>
    public interface IEventClient : IDisposable
    {
        EventClientSource Source { get; }
        bool Enabled { get; }
        bool HMIRestartNeeded { get; }
        int IdleReasonsVersion { get; }
    }
}
