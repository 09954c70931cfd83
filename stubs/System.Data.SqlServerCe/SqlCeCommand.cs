// Stands in for System.Data.SqlServerCe.SqlCeCommand and its parameter collection (SQL Server Compact), handed
// on to a Mono.Data.Sqlite command.
using System;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Unlike SQL Server Compact's class, which derives from DbCommand, this stub only implements
    /// IDisposable and has no constructor that takes command text or a connection.
    /// </summary>
    public class SqlCeCommand : IDisposable
    {
        private readonly SqliteCommand inner = new SqliteCommand();
        private SqlCeConnection connection;
        private SqlCeTransaction transaction;

        public SqlCeCommand()
        {
            Parameters = new SqlCeParameterCollection(inner.Parameters);
        }

        public SqlCeConnection Connection
        {
            get { return connection; }
            set
            {
                connection = value;
                inner.Connection = value == null ? null : value.Inner;
            }
        }

        public SqlCeTransaction Transaction
        {
            get { return transaction; }
            set
            {
                transaction = value;
                inner.Transaction = value == null ? null : value.Inner;
            }
        }

        public string CommandText
        {
            get { return inner.CommandText; }
            set { inner.CommandText = value; }
        }

        public SqlCeParameterCollection Parameters { get; private set; }

        public int ExecuteNonQuery()
        {
            return inner.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            return inner.ExecuteScalar();
        }

        public SqlCeDataReader ExecuteReader()
        {
            return new SqlCeDataReader(inner.ExecuteReader());
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }

    public class SqlCeParameterCollection
    {
        private readonly SqliteParameterCollection inner;

        internal SqlCeParameterCollection(SqliteParameterCollection inner)
        {
            this.inner = inner;
        }

        /// <summary>
        /// This returns nothing here, whereas SQL Server Compact returns the SqlCeParameter it
        /// added.
        /// </summary>
        public void AddWithValue(string parameterName, object value)
        {
            inner.AddWithValue(parameterName, value);
        }

        public void Clear()
        {
            inner.Clear();
        }
    }
}
