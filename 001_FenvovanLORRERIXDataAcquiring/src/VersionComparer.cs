using System;
using System.Collections.Generic;
using System.Linq;
namespace Fenvovan.LORRERIX.DataAcquiring
{
    public class VersionComparer : IComparer<IVersion>
    {
        public int Compare(IVersion x, IVersion y)
        {
            if (x == null && y == null) return 0;
            // A null version sorts before any non-null one.
            if (x == null) return -1;
            if (y == null) return 1;

            // Zip stops at the shorter sequence, so versions that differ only by extra trailing
            // parts compare equal, e.g. 1.2 and 1.2.0.
            foreach (var pair in x.Version.Zip(y.Version, (t, u) => new { t, u }))
            {
                if (pair.t != pair.u)
                    return pair.t - pair.u;
            }
            return 0;
        }
    }
}
