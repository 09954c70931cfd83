/*
 * Joins several symbols into one sum read. The constructor creates a variable handle for each
 * symbol, writes a request table with one entry per handle and concatenates the symbols' reverse
 * indexes. The length of that index becomes Size.
 */
using System.IO;
using System.Linq;
using TwinCAT.Ads;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    public class AdsSumSymbol : IAdsSymbol
    {
        public readonly AdsStream WriterStream;
        public PlcProperty[] ReverseIndex { get; }
        public int Size { get; }
        public string SymbolFullName => null;
        public int SymbolsCount { get; }

        public AdsSumSymbol(TcAdsClient client, AdsSymbol[] symbols)
        {
            var handles = symbols.Select(x => new AdsHandle(x, client.CreateVariableHandle(x.SymbolFullName))).ToArray();
            WriterStream = CreateAdsStreamForVariableDefinition(handles);
            ReverseIndex = PlcProperty.ConcatenatePlcProperies(symbols.Select(x => x.ReverseIndex).ToList());
            Size = ReverseIndex.Length;
            SymbolsCount = symbols.Length;
        }

        public AdsStream CreateAdsStreamForVariableDefinition(AdsHandle[] handles)
        {
            // The initial capacity assumes 12 bytes per entry (index group, handle, size), e.g. 36
            // bytes for three handles.
            var stream = new MemoryStream(12 * handles.Length);
            using (var binWriter = new BinaryWriter(stream))
            {
                foreach(var handle in handles)
                {
                    // Every entry reads a value by handle, so the handle goes where an index
                    // offset would.
                    binWriter.Write((int)AdsReservedIndexGroups.SymbolValueByHandle);
                    binWriter.Write(handle.Handle);
                    binWriter.Write(handle.AdsSymbol.Size);
                }
                stream.Seek(0, SeekOrigin.Begin);
                return new AdsStream(stream.ToArray());
            }
        }

        public long IndexGroup { get; }
        public long IndexOffset { get; }
    }
}
