// Stands in for System.Data.SqlServerCe.SqlCeDataReader (SQL Server Compact), over a Mono.Data.Sqlite reader.
using System;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Reads the rows of a query; columns are taken by position.
    /// </summary>
    public class SqlCeDataReader : IDisposable
    {
        private readonly SqliteDataReader inner;

        internal SqlCeDataReader(SqliteDataReader inner)
        {
            this.inner = inner;
        }

        public bool Read()
        {
            return inner.Read();
        }

        public bool IsDBNull(int ordinal)
        {
            return inner.IsDBNull(ordinal);
        }

        /// <summary>
        /// Getters convert the stored SQLite value as Mono.Data.Sqlite does, not by SQL Server
        /// Compact column types.
        /// </summary>
        public Guid GetGuid(int ordinal)
        {
            return inner.GetGuid(ordinal);
        }

        public DateTime GetDateTime(int ordinal)
        {
            return inner.GetDateTime(ordinal);
        }

        public string GetString(int ordinal)
        {
            return inner.GetString(ordinal);
        }

        public int GetInt32(int ordinal)
        {
            return inner.GetInt32(ordinal);
        }

        public long GetBytes(int ordinal, long dataIndex, byte[] buffer, int bufferIndex, int length)
        {
            return inner.GetBytes(ordinal, dataIndex, buffer, bufferIndex, length);
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }
}
