/*
 * Connects to a TwinCAT PLC over ADS, turns configured symbol names into AdsSymbol descriptors,
 * and reads all of them in one batched request into a shared ring-buffered stream. The constructor
 * connects first, then resolves symbols through a loader from the same client, wraps them in an
 * AdsSumSymbol stored as PdcRead, and sizes the buffer through Init. Read then fills one buffer
 * slot per call. SymbolsInfoChanged uses the first resolved symbol as a probe to detect that the
 * PLC's symbol layout has moved. An optional proc-data connector shares the same client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector.AdsInterface;
using Fenvovan.LORRERIX.DataAcquiring.Config;
using Fenvovan.LORRERIX.DataAcquiring.Monitoring;
using TwinCAT.Ads;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    public class AdsConnector : AdsConnectorAbstract
    {
        private readonly TcAdsClient client;
        private readonly TcAdsSymbolInfoLoader symbolLoader;
        private readonly string ip;
        private readonly int port;

        private readonly IProcDataConnector _procDataConnector;
        private IAdsSymbol _checkSymbolInfo;

        public override IProcDataConnector ProcDataConnector { get { return _procDataConnector; } }

        /// <summary>
        /// A non-sparse entry yields exactly one result, which is null when an optional symbol is
        /// absent. A sparse entry can expand into several PLC symbols, each kept under its own
        /// name.
        /// </summary>
        public AdsSymbol[] GetAdsSymbols(TcAdsSymbolInfoLoader symbolLoader, XmlSymbol[] symbols, Action<string> errorAction)
        {
            var adsSymbols = new System.Collections.Generic.List<AdsSymbol>();

            foreach (var item in symbols)
            {
                var symbolName = item.Name;

                if (!item.Sparse)
                {
                    adsSymbols.Add(GetAdsSymbol(symbolLoader, item, errorAction));
                }
                else
                {
                    var plcSymbols = symbolLoader.GetSymbolSparse(symbolName);
                    foreach (var symbol in plcSymbols)
                    {
                        var symbolTreeType = symbol.GetTypesFromAds(errorAction);
                        var reverseIndexProp = symbolTreeType.ReverseIndex();
                        var adsSymbol = new AdsSymbol(symbol, reverseIndexProp, symbol.Name);

                        adsSymbols.Add(adsSymbol);
                    }
                }
            }

            return adsSymbols.ToArray();
        }

        /// <summary>
        /// Returns null only for a missing symbol marked Optional. Otherwise it builds the type
        /// tree and its reverse index, and rethrows lookup or range failures as plain Exceptions
        /// that carry the requested name.
        /// </summary>
        public AdsSymbol GetAdsSymbol(TcAdsSymbolInfoLoader symbolLoader, XmlSymbol symbol, Action<string> errorAction)
        {
            var symbolName = symbol.Name;
            var symbolInfo = symbolLoader.GetSymbol(symbolName);

            if (symbolInfo == null && symbol.Optional)
            {
                return null;
            }

            try {
                var symbolTreeType = symbolInfo.GetTypesFromAds(errorAction);
                var reverseIndexProp = symbolTreeType.ReverseIndex();
                return new AdsSymbol(symbolInfo, reverseIndexProp, symbolName);
            }
            catch (NullReferenceException) {
                throw new Exception("NotFound, Header: " + symbolInfo?.Name + " Name: " + symbolName);
            }
            catch (ArgumentOutOfRangeException e) {
                throw new Exception(e.Message + ", Header: " + symbolInfo?.Name + " Name: " + symbolName);
            }
        }

        public AdsConnector(ProgramSettings settings, Symbols symbols, ProcDataDescriptor procDataDescription, IAlarm[] checkAlarms, Action<string> errorAction) : base(checkAlarms, errorAction)
        {
            ip = settings.Ip;
            port = settings.Port;

            this.client = new TcAdsClient();
            this.client.Connect(this.ip, port);
            try
            {
                this.symbolLoader = this.client.CreateSymbolInfoLoader();

                // Nulls from missing optional symbols are dropped here, so PdcRead only ever holds
                // resolved symbols.
                var symbs = GetAdsSymbols(this.symbolLoader, symbols.ToArray(), errorAction).Where(x => x != null).ToArray();
                this.PdcRead = new AdsSumSymbol(client, symbs);

                this.Init(settings.BufferCount);
                _procDataConnector = procDataDescription == null ? null : new AdsProcDataConnector(this.client, procDataDescription);
                // The first resolved symbol becomes the layout probe. If nothing resolved, this
                // throws, and the catch below disposes the client.
                _checkSymbolInfo = symbs[0];
                symbs = null;
            }
            catch
            {
                // The caller never gets this connector to dispose, so the connection is closed here.
                this.client.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Each call rotates to the next slot of the shared stream and reads into it. The whole
        /// stream is returned, not just the new slot. A symbol of any other type reads nothing.
        /// </summary>
        public override BufferedAdsStream Read(IAdsSymbol symbol)
        {
            if (symbol is AdsSymbol) {
                var adsSymbol = (AdsSymbol)symbol;

                // Rotation and the read share one lock, so two concurrent callers cannot fill the
                // same slot.
                lock (AdsStream) {
                    AdsStream.RotateIndex();
                    this.client.Read(adsSymbol.IndexGroup, adsSymbol.IndexOffset, this.AdsStream, this.AdsStream.CurrentIndex, this.AdsStream.SampleSize);
                }
            }
            else if (symbol is AdsSumSymbol) {
                var adsSumSymbol = (AdsSumSymbol)symbol;
                // An ADS sum read sends 12 bytes per sub-request: index group, offset and length,
                // 4 bytes each. So 5 symbols send 60 bytes.
                var outLenght = 12 * adsSumSymbol.SymbolsCount;

                lock (AdsStream) {
                    AdsStream.RotateIndex();
                    // The request bytes are reused on every call, so the stream is rewound to send
                    // them from the start.
                    adsSumSymbol.WriterStream.Seek(0, System.IO.SeekOrigin.Begin);

                    this.client.ReadWrite(
                        (int)AdsReservedIndexGroups.SumCommandRead,
                        adsSumSymbol.SymbolsCount,
                        this.AdsStream,
                        AdsStream.CurrentIndex,
                        AdsStream.SampleSize,
                        adsSumSymbol.WriterStream,
                        0,
                        outLenght);
                }
            }

            return this.AdsStream;
        }

        public override void Connect()
        {
            if (!this.client.IsConnected) {
                this.client.Connect(ip, port);
            }
        }

        public override bool IsDebug { get { return false; } }

        /// <summary>
        /// Re-reads the probe symbol's info and compares group, offset and size. On a change, the
        /// new info replaces the cache, so the same change is reported only once. Any read failure
        /// counts as unchanged.
        /// </summary>
        public override bool SymbolsInfoChanged() {
            var symbolInfo = _checkSymbolInfo;
            try
            {
                var info = client.ReadSymbolInfo(symbolInfo.SymbolFullName);
                if (info.IndexGroup == symbolInfo.IndexGroup &&
                    info.IndexOffset == symbolInfo.IndexOffset &&
                    info.Size == symbolInfo.Size)
                    return false;
                else
                {
                    _checkSymbolInfo = new AdsSymbol(info, new PlcProperty[0], symbolInfo.SymbolFullName);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The client is disposed only while it is still connected.
            if (disposing) {
                if (this.client != null && this.client.IsConnected) {
                    this.client.Dispose();
                }
            }
            
            base.Dispose(disposing);
        }
    }
}
