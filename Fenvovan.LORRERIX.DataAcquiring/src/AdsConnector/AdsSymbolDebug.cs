/*
 * Merges several ADS symbols into one debug symbol. Its reverse index starts with four one-byte
 * boolean placeholders per sub-symbol, followed by each sub-symbol's properties. Those properties
 * have their offsets moved past the placeholders and past the sub-symbols before them.
 */
using System.Collections.Generic;
using System.Linq;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    public class AdsSymbolDebug : IAdsSymbol
    {
        public string SymbolFullName
        {
            get
            {
                return "DEBUG";
            }
        }

        public PlcProperty[] ReverseIndex { get; private set; }

        /// <summary>
        /// Get-only and never assigned, so IndexGroup and IndexOffset stay 0.
        /// </summary>
        public long IndexGroup { get; }

        public long IndexOffset { get; }

        public int Size { get; private set; }

        public AdsSymbolDebug(PlcProperty[] reverseIndex, int size)
        {
            this.ReverseIndex = reverseIndex;
            this.Size = size;
        }

        public static AdsSymbolDebug FromSubSymbols(List<IAdsSymbol> subSymbols)
        {
            int placeholdersLength = subSymbols.Count * 4;
            var placeholders = new PlcProperty[placeholdersLength];
            int offset = 0;
            for (int i = 0; i < placeholdersLength; i++)
            {
                placeholders[i] = new DummyPlcProperty("bool", null, false) { Name = "test", Size = 1, Offset = offset };
                offset++;
            }

            // Offsets are rebased in place, on the PlcProperty objects the sub-symbols already
            // hold. With 2 sub-symbols of size 10, the first one's properties move by 8 and the
            // second one's by 18.
            foreach (var item in subSymbols)
            {
                PlcProperty last = null;
                foreach (var pp in item.ReverseIndex)
                {
                    // When the same object appears back to back, it is shifted only once.
                    if (pp != last)
                    {
                        pp.Offset = pp.Offset + offset;
                        last = pp;
                    }
                }
                offset = offset + item.Size;
            }

            var reverseIndex = placeholders.Concat(subSymbols.SelectMany(x => x.ReverseIndex)).ToArray();
            // The placeholders come once, ahead of the sub-symbols. For example, 2 sub-symbols of
            // size 10 with 8 placeholders give 28, the length of the reverse index.
            var size = subSymbols.Sum(x => x.Size) + placeholdersLength;
            return new AdsSymbolDebug(reverseIndex, size);

        }
    }
}
