using System;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using Fenvovan.LORRERIX.DataAcquiring.Counters;
using Fenvovan.LORRERIX.DataAcquiring.Config;

namespace Fenvovan.LORRERIX.DataAcquiring
{
    /// <summary> Checks is all neccessary vaiables are present in .PDC_READ </summary>
    public class VariableProductionSetCheck : IAdsMonitorCheck
    {
        /// <summary> <see cref="ICheck"/> </summary>
        public string ErrorMessage { get { return "Some runtime variables are missing from .PDC_READ. You need to upgrade PLC!"; } }

        /// <summary> <see cref="ICheck"/> </summary>
        public string Name { get { return "Runtime variable set"; } }

        /// <summary> <see cref="IAdsMonitorCheck"/> </summary>
        public AdsMonitor.Status Status { get { return AdsMonitor.Status.VariableProductionSet; } }

        /// <summary> <see cref="ICheck"/> </summary>
        public string SuccedMessage { get{ return "Find all variables that are needed."; } }

        /// <summary> <see cref="IAdsMonitorCheck"/> </summary>
        public bool TestAction(ProgramSettings settings, ref IAdsConnector connector) {
            // Same as the variable set check, but validates the HMI counters file against
            // .PDC_READ; only construction matters and the object is discarded.
            new FenvovanConnector(connector.PdcRead.ReverseIndex, (dict) => 
                    new XmlCounters("./Config/Counters/HmiCounters.xml", dict), null, ErrorClass.Warning);
            return true;
        }

        /// <summary> <see cref="IAdsMonitorCheck"/> </summary>
        public void DisposeAction(IAdsConnector connector)
        {
            // Stops the shared connector once this check is finished with it.
            connector.Stop();
        }
        
        /// <summary>  <see cref="IAdsMonitorCheck"/> </summary>
        public Action<string, bool> DebugOutput { get; private set; }
    }
}
