/*
 * Reads the machine's process data and drill type from the PLC on demand through an ADS client
 * supplied by the caller. Both symbols are resolved once in the constructor as single-root
 * property trees. Each ReadProcData call then performs two separate synchronous reads and decodes
 * them into a MachineConfiguration.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector.AdsInterface;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector.GlobalControl;
using TwinCAT.Ads;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    public class AdsProcDataConnector : ProcDataConnectorAbstract
    {
        private readonly TcAdsClient _client;
        private readonly TcAdsSymbolInfoLoader _symbolLoader;
        private readonly AdsSymbol _procData;
        private readonly AdsSymbol _drillType;

        public AdsProcDataConnector(TcAdsClient client, ProcDataDescriptor procDataDescriptor)
        {
            _client = client;
            _symbolLoader = _client.CreateSymbolInfoLoader();
            _procData = LoadSymbol(client, procDataDescriptor.ProcDataSymbol);
            _drillType = LoadSymbol(client, procDataDescriptor.DrillTypeSymbol);
        }

        /// <summary>
        /// The root tree is built at the symbol's own index offset, so decoding starts at the first
        /// byte read.
        /// </summary>
        public AdsSymbol LoadSymbol(TcAdsClient client, string symbolName)
        {
            var symbolInfo = _symbolLoader.GetSymbol(symbolName);
            var rootTree = new PlcPropertyTree(symbolInfo, symbolInfo.IndexOffset);
            return new AdsSymbol(symbolInfo, new PlcProperty[] { rootTree }, symbolName);
        }

        public override MachineConfiguration ReadProcData()
        {
            // The casts throw InvalidCastException if a symbol's type tree decodes to anything
            // other than these shapes.
            var procData = (KeyValuePair<string, object>[])ReadValue(_procData);
            var drillType = (object[])ReadValue(_drillType);
            return new MachineConfiguration(procData, drillType);
        }

        /// <summary>
        /// Allocates a stream sized to the root property, reads the symbol into it, and decodes the
        /// whole byte image with the root property.
        /// </summary>
        public object ReadValue(AdsSymbol symbol)
        {
            var stream = new AdsStream(symbol.ReverseIndex[0].Size);
            stream.Seek(0, System.IO.SeekOrigin.Begin);
            _client.Read(symbol.IndexGroup, symbol.IndexOffset, stream);
            stream.Seek(0, System.IO.SeekOrigin.Begin);

            byte[] arr = stream.ToArray();
            return symbol.ReverseIndex[0].GetValue(arr);
        }
    }
}
