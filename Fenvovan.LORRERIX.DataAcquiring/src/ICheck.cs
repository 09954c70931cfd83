using System;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using Fenvovan.LORRERIX.DataAcquiring.Config;

namespace Fenvovan.LORRERIX.DataAcquiring
{
    /// <summary>
    /// One diagnostic check of a monitor, with the texts shown for it.
    /// </summary>
    public interface ICheck
    {
        string Name { get; }
        string ErrorMessage { get; }
        string SuccedMessage { get; }
    }

    /// <summary>
    /// A check of the PLC connection. The checks of one run share the connector: the connection
    /// check creates it and hands it on through the ref parameter.
    /// </summary>
    public interface IAdsMonitorCheck : ICheck
    {
        /// <summary>
        /// Writes a text for the operator; true ends the line.
        /// </summary>
        Action<string, bool> DebugOutput { get; }

        /// <summary>
        /// The stage of the ADS diagnostics this check stands for.
        /// </summary>
        AdsMonitor.Status Status { get; }

        bool TestAction(ProgramSettings settings, ref IAdsConnector connector);

        void DisposeAction(IAdsConnector connector);
    }

    /// <summary>
    /// A check of the raw data settings.
    /// </summary>
    public interface IRawDataCheck : ICheck
    {
        bool TestAction(ProgramSettings settings);
    }
}
