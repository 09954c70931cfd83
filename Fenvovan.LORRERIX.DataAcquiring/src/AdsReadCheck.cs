using System;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using Fenvovan.LORRERIX.DataAcquiring.Config;

namespace Fenvovan.LORRERIX.DataAcquiring
{
    /// <summary> Checks whether reader can read </summary>
    public class AdsReadCheck : IAdsMonitorCheck
    {
        /// <summary> <see cref="ICheck"/> </summary>
        public string ErrorMessage { get { return "Cannot read from ADS! Enable global reporter in >>Plc Config<< "; } }

        /// <summary> <see cref="ICheck"/> </summary>
        public string Name { get { return "Ads read"; } }

        /// <summary> <see cref="IAdsMonitorCheck"/> </summary>
        public AdsMonitor.Status Status { get { return AdsMonitor.Status.AdsRead; } }

        /// <summary> <see cref="ICheck"/> </summary>
        public string SuccedMessage { get { return "Read from ADS succeded."; } }

        /// <summary> <see cref="IAdsMonitorCheck"/> </summary>
        public bool TestAction(ProgramSettings settings, ref IAdsConnector connector)
        {
            // One read step with an empty callback is enough here; the check passes when it does
            // not throw. The connector must already be set up by the connection check.
            connector.EvaluateStep(x => {});
            return true;
        }

        /// <summary> <see cref="IAdsMonitorCheck"/> </summary>
        public void DisposeAction(IAdsConnector connector)
        {
            // Stops the connector that the connection check created.
            connector.Stop();
        }

        /// <summary> <see cref="IAdsMonitorCheck"/> </summary>
        public Action<string, bool> DebugOutput { get; }
    }

}
