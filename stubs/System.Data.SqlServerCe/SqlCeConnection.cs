// Stands in for System.Data.SqlServerCe.SqlCeConnection (SQL Server Compact). The database file is a SQLite
// database opened through Mono.Data.Sqlite.
using System;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// A connection to one database file, given as "Data Source=&lt;path&gt;".
    /// </summary>
    public class SqlCeConnection : IDisposable
    {
        internal SqliteConnection Inner { get; private set; }

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
            // Ids are kept as text, so that a Guid parameter and a Guid written into the SQL text match.
            Inner = new SqliteConnection(connectionString + ";BinaryGUID=False");
        }

        public string ConnectionString { get; private set; }

        public string ServerVersion
        {
            get { return Inner.ServerVersion; }
        }

        public ConnectionState State
        {
            get { return Inner.State; }
        }

        public void Open()
        {
            Inner.Open();
        }

        public void Close()
        {
            Inner.Close();
        }

        public SqlCeTransaction BeginTransaction()
        {
            return new SqlCeTransaction(Inner.BeginTransaction());
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }
}
