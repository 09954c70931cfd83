using System;

namespace Fenvovan.LORRERIX.DataAcquiring.FileWatchers
{
    /// <summary>
    /// A lookup read from a file that follows the file's changes while it is in use.
    /// </summary>
    public interface IUpdatableLookup<TKey, TValue> : IDisposable
    {
        /// <summary>
        /// Last write time of the file loaded last (local time).
        /// </summary>
        DateTime Modified { get; }

        /// <summary>
        /// Number of times the file was loaded; 0 while it never was.
        /// </summary>
        int ActiveVersion { get; }

        TValue GetDescription(TKey key);
    }
}
