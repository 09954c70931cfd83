using System.Collections.Generic;
using Fenvovan.LORRERIX.DataAcquiring.DB;

namespace Fenvovan.LORRERIX.DataAcquiring.Snapshot
{
    /// <summary>
    /// What a snapshot is recorded for.
    /// </summary>
    public enum SnapshotTestCase
    {
        ProductionFiles
    }

    /// <summary>
    /// Gives the files a snapshot of one test case is recorded into.
    /// </summary>
    public interface ISnapshotFileDb
    {
        ISnapshotFileTable GetFileDb(SnapshotTestCase testCase, bool stringAsBase64 = true);
    }

    /// <summary>
    /// The raw samples, their descriptions and the JSON records of one snapshot.
    /// </summary>
    public interface ISnapshotFileTable
    {
        IFileDatabase<byte[]> ByteFile { get; }
        IFileDatabase<string> DescriptionFile { get; }
        IFileDatabase<string> JsonFile { get; }

        void AppendActiveDescription(string description);
        List<string> GetActiveDescription();
    }
}
