namespace Fenvovan.LORRERIX.DataAcquiring.Snapshot
{
    using System.Collections.Generic;
    using Fenvovan.LORRERIX.DataAcquiring.DB;

    public class DummySnapshotFileTable : ISnapshotFileTable
    {
        private readonly IFileDatabase<byte[]> _byteFile = new DummyFileDatabase<byte[]>();
        private readonly IFileDatabase<string> _descriptionFile = new DummyFileDatabase<string>();
        private readonly IFileDatabase<string> _jsonFile = new DummyFileDatabase<string>();

        public IFileDatabase<byte[]> ByteFile => _byteFile;
        public IFileDatabase<string> DescriptionFile => _descriptionFile;
        public IFileDatabase<string> JsonFile => _jsonFile;

        public void AppendActiveDescription(string description)
        {
        }

        public List<string> GetActiveDescription()
        {
            // Callers get null here rather than an empty list, so they must check before
            // enumerating.
            return null;
        }
    }
}
