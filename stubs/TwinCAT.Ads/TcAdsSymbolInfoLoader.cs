// Stands in for TwinCAT.Ads.TcAdsSymbolInfoLoader of Beckhoff's TwinCAT.Ads.dll: the symbol upload of a PLC,
// searched by full symbol name.
using System;
using System.Collections.Generic;
using TwinCAT.Ads.StandIn;

namespace TwinCAT.Ads
{
    public class TcAdsSymbolInfoLoader
    {
        private readonly List<TcAdsSymbolInfo> symbols;

        internal TcAdsSymbolInfoLoader(TpyProject project)
        {
            symbols = project.CreateSymbols();
        }

        /// <summary>
        /// Finds a symbol, a member or an array element by its full name (case-insensitive, as PLC names are);
        /// null when the PLC has none.
        /// </summary>
        public TcAdsSymbolInfo FindSymbol(string name)
        {
            return Find(symbols, name.Trim());
        }

        private static TcAdsSymbolInfo Find(IEnumerable<TcAdsSymbolInfo> candidates, string name)
        {
            foreach (var symbol in candidates)
            {
                if (string.Equals(symbol.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return symbol;
                }
                // Descend only where the name goes on with a member or an index of this symbol.
                if (name.Length > symbol.Name.Length && (name[symbol.Name.Length] == '.' || name[symbol.Name.Length] == '[')
                    && name.StartsWith(symbol.Name, StringComparison.OrdinalIgnoreCase))
                {
                    var found = Find(symbol.SubSymbols, name);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }
    }
}
