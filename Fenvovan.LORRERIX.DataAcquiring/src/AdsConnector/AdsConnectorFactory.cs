/*
 * Picks the connector for the settings: AdsConnectorDebug when Debug is set, else AdsConnector.
 * Both get the same arguments, so callers see only IAdsConnector.
 */
using Fenvovan.LORRERIX.DataAcquiring.Config;
using System;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    public class AdsConnectorFactory
    {
        public static IAdsConnector GetConnector(ProgramSettings settings, Symbols symbols, ProcDataDescriptor procDataDescription, Monitoring.IAlarm[] checkAlarms, Action<string> errorAction)
        {
            if (settings.Debug)
            {
                return new AdsConnectorDebug(settings, symbols, procDataDescription, checkAlarms, errorAction);
            }
            return new AdsConnector(settings, symbols, procDataDescription, checkAlarms, errorAction);
        }
    }
}
