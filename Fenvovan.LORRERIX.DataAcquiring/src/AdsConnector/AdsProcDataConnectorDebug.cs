/*
 * Supplies process data and drill type without a PLC. Symbols are resolved from static project
 * information, and values are decoded from zero-filled buffers. It mirrors the live connector's
 * decoding path, so MachineConfiguration is built the same way in debug runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector.AdsInterface;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector.GlobalControl;
using TwinCAT.Ads;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    public class AdsProcDataConnectorDebug : ProcDataConnectorAbstract
    {
        private readonly AdsSymbol _procData;
        private readonly AdsSymbol _drillType;

        public AdsProcDataConnectorDebug(PlcProjectInfo info, ProcDataDescriptor procDataDescriptor)
        {
            _procData = LoadSymbol(info, procDataDescriptor.ProcDataSymbol);
            _drillType = LoadSymbol(info, procDataDescriptor.DrillTypeSymbol);
        }

        public static AdsSymbol LoadSymbol(PlcProjectInfo info, string symbolName)
        {
            // Single throws unless the traversal finds exactly one matching symbol.
            var symbolInfo = AdsConnectorDebug.TraverseType(info, symbolName, false).Single();
            var symbolTree = info.GetTypeTree(symbolInfo);
            return new AdsSymbol(symbolInfo, new PlcProperty[] { symbolTree }, symbolName);
        }

        public override MachineConfiguration ReadProcData()
        {
            return new MachineConfiguration(
                (KeyValuePair<string, object>[])ReadValue(_procData),
                (object[])ReadValue(_drillType));
        }

        /// <summary>
        /// No device is read. The root property decodes a zeroed buffer of its own size, so every
        /// value is its type's zero or default image.
        /// </summary>
        public object ReadValue(AdsSymbol symbol)
        {
            if (symbol == null)
                throw new Exception("ProcData meta data not loaded - most probable reasion is that [procDataSymbol] is not set.");

            var iProp = symbol.ReverseIndex[0];
            var arr = new byte[iProp.Size];
            return iProp.GetValue(arr);
        }
    }
}
