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

            // Zip stops at the shorter sequence; the extra trailing parts of the longer one then
            // count only when not zero, so 1.2 and 1.2.0 compare equal while 1.2.1 is newer.
            foreach (var pair in x.Version.Zip(y.Version, (t, u) => new { t, u }))
            {
                if (pair.t != pair.u)
                    return pair.t - pair.u;
            }
            if (x.Version.Skip(y.Version.Length).Any(v => v != 0)) return 1;
            if (y.Version.Skip(x.Version.Length).Any(v => v != 0)) return -1;
            return 0;
        }
    }
}
