/*
 * Extension methods that turn TwinCAT ADS symbol information into flat lists of PlcProperty
 * entries and into a byte-offset lookup table. GetTypesFromAds walks a symbol tree depth-first
 * through CreateNewNode and returns leaf properties in sibling order. ReverseIndex then maps each
 * byte position to the property that covers it. GetSymbolSparse resolves one named member inside
 * every element of a PLC array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TwinCAT.Ads;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector.AdsInterface
{
    public static class AdsExtensions
    {
        /// <summary>
        /// Builds a table with one slot per byte, where slot i holds the property covering byte i.
        /// The list must be ordered and contiguous from offset 0. Example: A (offset 0, size 2) and
        /// B (offset 2, size 4) give length 6, with slots 0–1 set to A and 2–5 set to B.
        /// </summary>
        public static PlcProperty[] ReverseIndex(this List<PlcProperty> types)
        {
            if (types.Count == 0)
            {
                throw new ArgumentOutOfRangeException("Empty Type");
            }

            PlcProperty last = types[types.Count - 1];
            // The total length comes from the last entry only. The loop below checks that nothing
            // before it leaves a gap or overlaps.
            int length = last.Offset + last.Size;

            if (length <= 0)
            {
                throw new ArgumentOutOfRangeException(string.Format("{0} {1} - {2}", last.Name, last.Offset, last.Size));
            }

            int check = 0;
            PlcProperty[] reverse = new PlcProperty[length];
            foreach (var item in types)
            {
                // Fill the items that fit in it
                for (int i = item.Offset; i < item.Offset + item.Size; i++)
                {
                    // The check counter advances one byte per filled slot. If B started at 3
                    // instead of 2, i would be 3 while check is 2, and the method throws.
                    // Zero-size items fill nothing.
                    if (i != check)
                    {
                        throw new ArgumentException(string.Format("Readed address differs from expected: {0} != {1}", i, check));
                    }
                    reverse[i] = item;
                    check++;
                }
            }
            return reverse;
        }

        public static TcAdsSymbolInfo GetSymbol(this TcAdsSymbolInfoLoader symbolLoader, string rootName)
        {
            return symbolLoader.FindSymbol(rootName);
        }

        /// <summary>
        /// Expects a path with exactly one "[@]" marker. For example, "MAIN.arr[@].Value" splits
        /// into the array path "MAIN.arr" and the member suffix ".Value".
        /// </summary>
        public static TcAdsSymbolInfo[] GetSymbolSparse(this TcAdsSymbolInfoLoader symbolLoader, string rootName)
        {
            string[] parts = rootName.Split(new string[] { "[@]" }, StringSplitOptions.None);

            if (parts.Length != 2)
            {
                throw new Exception(string.Format("Current implementation allows only one sparse array inside PLC symbol [{0}]. Size is not 2 [{1}].", rootName, parts.Length));
            }

            TcAdsSymbolInfo rootSymbol = GetSymbol(symbolLoader, parts[0]);

            if (!rootSymbol.IsArray)
            {
                throw new Exception("PLC node [" + rootSymbol.Name + "] is not an array");
            }

            int i = 0;
            // The result is sized from SubSymbolCount, and one slot is filled per element visited
            // through the NextSymbol chain.
            TcAdsSymbolInfo[] subSymbols = new TcAdsSymbolInfo[rootSymbol.SubSymbolCount];

            for (TcAdsSymbolInfo arrayValue = rootSymbol.FirstSubSymbol; arrayValue != null; arrayValue = arrayValue.NextSymbol)
            {
                // The match is case-insensitive because both sides are upper-cased, and it
                // compares against direct children of each element only. First throws if an
                // element has no such member.
                TcAdsSymbolInfo subSymbolCandidate =
                    arrayValue.SubSymbols
                              .Cast<TcAdsSymbolInfo>()
                              .First(x => "." + x.ShortName.ToUpper() == parts[1].ToUpper());

                subSymbols[i++] = subSymbolCandidate;
            }

            return subSymbols;
        }

        public static List<PlcProperty> GetTypesFromAds(this TcAdsSymbolInfo symbol, Action<string> errorAction)
        {
            // Rejects a negative root offset before any recursion starts.
            if (symbol.IndexOffset < 0)
            {
                throw new ArgumentException(string.Format("Symbols address is less that 0: {0}", symbol.IndexOffset));
            }

            return CreateNewNode(symbol, symbol.IndexOffset, errorAction);
        }

        /// <summary>
        /// Leaf symbols, those with no first sub-symbol, become a single property. Composite
        /// symbols are flattened recursively, and the same indexOffset is passed unchanged to every
        /// level.
        /// </summary>
        private static List<PlcProperty> CreateNewNode(TcAdsSymbolInfo symbol, long indexOffset, Action<string> errorAction)
        {
            if (symbol.FirstSubSymbol == null)
            {
                try
                {
                    return new List<PlcProperty>() { PlcProperty.PlcPropertyFromAds(symbol, indexOffset, false) };
                }
                catch
                {
                    // Reports the failing symbol's name and data type id, if a callback was given,
                    // and then rethrows so the caller still sees the failure.
                    if(errorAction != null) errorAction.Invoke(symbol.Name + " " + symbol.DataTypeId.ToString());
                    throw;
                }
            }
            else
            {
                var list = new List<PlcProperty>();
                var subSymbol = symbol.FirstSubSymbol;
                while (subSymbol != null)
                {
                    // it is a variable
                    if (!subSymbol.IsPointer)
                    {
                        list.AddRange(CreateNewNode(subSymbol, indexOffset, errorAction));
                    }
                    else
                    {
                        // Pointer members are not expanded. A placeholder sized to the pointer's
                        // byte size is placed directly after the end of the previously added
                        // entry, which keeps the offsets contiguous for ReverseIndex.
                        var prev = list.Last();
                        list.Add(new DummyPlcProperty("int", "pointer", false)
                        {
                            Offset = prev.Offset + prev.Size,
                            Size = subSymbol.ByteSize
                        });
                    }
                    subSymbol = subSymbol.NextSymbol;
                }
                return list;
            }
        }
    }
}
