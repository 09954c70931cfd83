// Stands in for System.Data.SqlServerCe.SqlCeTransaction (SQL Server Compact), over a Mono.Data.Sqlite transaction.
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeTransaction
    {
        internal SqliteTransaction Inner { get; private set; }

        internal SqlCeTransaction(SqliteTransaction inner)
        {
            Inner = inner;
        }

        public void Commit()
        {
            Inner.Commit();
        }

        public void Rollback()
        {
            Inner.Rollback();
        }
    }
}
