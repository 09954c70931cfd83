using System;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;

namespace Fenvovan.LORRERIX.DataAcquiring
{
    /// <summary>  Ads check on get connection parameters that are implicitly in .PDC_READ so called magic operations </summary>
    public partial class ADSGetConnectionParamsCheck : IAdsMonitorCheck
    {
        /// <summary> <see cref="IAdsMonitorCheck"/> </summary>
        public Action<string, bool> DebugOutput { get; }

        /// <summary> <see cref="ICheck"/> </summary>
        public string ErrorMessage { get { return "Can not get IP from Ads interface"; } }

        /// <summary> <see cref="ICheck"/> </summary>
        public string Name { get { return "Ads get connection parameters automaticaly"; } }

        /// <summary> <see cref="IAdsMonitorCheck"/> </summary>
        public AdsMonitor.Status Status { get { return AdsMonitor.Status.AdsAutoConnectionParameters; } }

        /// <summary> <see cref="ICheck"/> </summary>
        public string SuccedMessage { get { return "Retrieved connection params with API"; } }

        /// <summary> <see cref="IAdsMonitorCheck"/> </summary>
        public void DisposeAction(IAdsConnector connector) { }
    }

}
