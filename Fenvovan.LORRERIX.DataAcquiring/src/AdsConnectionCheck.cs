using System;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using Fenvovan.LORRERIX.DataAcquiring.Config;
using Fenvovan.LORRERIX.DataAcquiring.Monitoring;

namespace Fenvovan.LORRERIX.DataAcquiring
{
    /// <summary> Checks connection with ads </summary>
    public class AdsConnectionCheck : IAdsMonitorCheck
    {
        /// <summary> <see cref="ICheck"/> </summary>
        public string ErrorMessage { get { return "Cannot connect to ADS. Check value of property <ip> and <port> in ProgramSettings!"; } }

        /// <summary> <see cref="ICheck"/> </summary>
        public string Name { get { return "Ads connection check"; } }

        /// <summary> <see cref="IAdsMonitorCheck"/> </summary>
        public AdsMonitor.Status Status { get { return AdsMonitor.Status.AdsConnection; } }

        /// <summary> <see cref="ICheck"/> </summary>
        public string SuccedMessage { get { return "Connection to ADS succeded."; } }

        /// <summary> <see cref="IAdsMonitorCheck"/> </summary>
        public bool TestAction(ProgramSettings settings, ref IAdsConnector connector)
        {
            // An empty alarm array is passed so the test connector raises no alarms while probing
            // the connection.
            var alarms = new IAlarm[0];
            // Only .PDC_READ is registered, which is the one symbol the later read and variable
            // checks work from.
            Symbols symbols = new Symbols()
            {
                (XmlSymbol)".PDC_READ"
            };

            // The error callback throws, so any connector error aborts this check by exception
            // instead of being logged. The connector is handed back through the ref parameter for
            // the checks that follow.
            connector = AdsConnectorFactory.GetConnector(
                settings, 
                symbols, 
                null, 
                alarms, 
                errorText => throw new Exception(errorText));
            connector.Connect();

            return true;
        }

        /// <summary> <see cref="IAdsMonitorCheck"/> </summary>
        public void DisposeAction(IAdsConnector connector) { }

        /// <summary>  <see cref="IAdsMonitorCheck"/> </summary>
        public Action<string, bool> DebugOutput { get; }
    }

}
