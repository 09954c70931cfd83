using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Fenvovan.LORRERIX.DataAcquiring.DB
{
    /// <summary>
    /// Records read one after the other.
    /// </summary>
    public interface IFileDb<T>
    {
        bool HasNext();
        T ReadNext();
    }

    /// <summary>
    /// An append-only store of records, numbered from 1 in the order they are written.
    /// </summary>
    public interface IFileDatabase<T>
    {
        /// <summary>
        /// Number of the last record written; 0 while there is none.
        /// </summary>
        long LastInfoSequence { get; }

        /// <summary>
        /// Reads the records after record number index, one by one.
        /// </summary>
        DataReader<T> GetDataReader(int index);

        /// <summary>
        /// The records after record number index.
        /// </summary>
        List<T> ReadDb(long index);

        /// <summary>
        /// Closes the file written to; the next Write opens it again.
        /// </summary>
        void Release();

        void Write(T data);
    }

    public class DataReader<T> : IFileDb<T>
    {
        private readonly IFileDatabase<T> _database;
        private long _sequence;

        public DataReader(IFileDatabase<T> database, long index)
        {
            _database = database;
            _sequence = index;
        }

        public bool HasNext()
        {
            return _sequence < _database.LastInfoSequence;
        }

        public T ReadNext()
        {
            return _database.ReadDb(_sequence++).First();
        }
    }

    /// <summary>
    /// Keeps the records in numbered files ("00000001.db", ...) under a root directory, each record
    /// as its length (4 bytes) and its data. The files already there are read at start; new
    /// records go to the last file, or to a new one when startNewFile is set.
    /// </summary>
    public abstract class FileDatabase<T> : IFileDatabase<T>
    {
        private readonly DirectoryInfo _rootDirectory;
        private readonly List<Tuple<string, int, int>> _records = new List<Tuple<string, int, int>>();
        private readonly string _fileName;
        private FileStream _writer;

        public abstract byte[] GetData(T data);

        public abstract T ParseData(Stream rawBytes, int start, int size);

        protected FileDatabase(DirectoryInfo rootDirectory, bool startNewFile)
        {
            _rootDirectory = rootDirectory;
            _rootDirectory.Create();
            var files = _rootDirectory.GetFiles("*.db").Select(x => x.FullName).OrderBy(x => x).ToList();
            foreach (var file in files)
            {
                using (var stream = File.OpenRead(file))
                using (var reader = new BinaryReader(stream))
                {
                    while (stream.Length - stream.Position >= 4)
                    {
                        var size = reader.ReadInt32();
                        if (stream.Length - stream.Position < size)
                        {
                            break;
                        }
                        _records.Add(Tuple.Create(file, (int)stream.Position, size));
                        stream.Seek(size, SeekOrigin.Current);
                    }
                }
            }
            _fileName = !startNewFile && files.Count > 0
                ? files.Last()
                : Path.Combine(_rootDirectory.FullName, (files.Count + 1).ToString("D8") + ".db");
        }

        public long LastInfoSequence
        {
            get { lock (_records) { return _records.Count; } }
        }

        public DataReader<T> GetDataReader(int index)
        {
            return new DataReader<T>(this, index);
        }

        public List<T> ReadDb(long index)
        {
            lock (_records)
            {
                _writer?.Flush();
                var result = new List<T>();
                foreach (var file in _records.Skip((int)index).GroupBy(x => x.Item1))
                {
                    using (var stream = new FileStream(file.Key, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        result.AddRange(file.Select(x => ParseData(stream, x.Item2, x.Item3)));
                    }
                }
                return result;
            }
        }

        public void Release()
        {
            lock (_records)
            {
                _writer?.Dispose();
                _writer = null;
            }
        }

        public void Write(T data)
        {
            var bytes = GetData(data);
            lock (_records)
            {
                if (_writer == null)
                {
                    _writer = new FileStream(_fileName, FileMode.Append, FileAccess.Write, FileShare.Read);
                }
                _writer.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
                _records.Add(Tuple.Create(_fileName, (int)_writer.Position, bytes.Length));
                _writer.Write(bytes, 0, bytes.Length);
            }
        }
    }
}
