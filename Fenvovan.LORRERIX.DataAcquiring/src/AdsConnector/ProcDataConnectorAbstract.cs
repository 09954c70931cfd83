/*
 * Narrows the full process data to three mode entries while keeping the drill type unchanged.
 */
using System;
using System.Linq;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    public abstract class ProcDataConnectorAbstract : IProcDataConnector
    {
        public abstract MachineConfiguration ReadProcData();
        /// <summary>
        /// Keys are upper-cased to match case-insensitively, and the result keeps the order OXY,
        /// PLS, PLM. Two keys that differ only in case make ToDictionary throw, and a missing mode
        /// throws KeyNotFoundException.
        /// </summary>
        public MachineConfiguration ReadProcDataAndTrimAfter() {
            var asOxyModeUp = "asOxyMode".ToUpper();
            var asPlsModeUp = "asPlsMode".ToUpper();
            var asPlmModeUp = "asPlmMode".ToUpper();

            var procData = ReadProcData();

            var dict = procData.ProcessData.ToDictionary(x => x.Key.ToUpper());

            return new MachineConfiguration(
                new[] { dict[asOxyModeUp], dict[asPlsModeUp], dict[asPlmModeUp] },
                procData.DrillType);
        }

        protected ProcDataConnectorAbstract() { }
    }
}
