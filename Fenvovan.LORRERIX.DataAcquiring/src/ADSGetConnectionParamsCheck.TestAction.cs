using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using Fenvovan.LORRERIX.DataAcquiring.Config;

namespace Fenvovan.LORRERIX.DataAcquiring
{
    public partial class ADSGetConnectionParamsCheck
    {
        /// <summary> <see cref="IAdsMonitorCheck"/> </summary>
        public bool TestAction(ProgramSettings settings, ref IAdsConnector connector)
        {
            // What .PDC_READ is read with (its symbols' groups, offsets and sizes) comes from the
            // symbol information the connection check got through the ADS interface.
            var pdcRead = connector.PdcRead;
            return pdcRead != null && pdcRead.Size > 0;
        }
    }
}
