using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace Fenvovan.LORRERIX.Updater.Unpacker.IdleReason
{
    /// <summary>
    /// One idle reason as stored: the number the operator panel and its events know it by, and its text.
    /// </summary>
    public class IdleReasonRecord
    {
        public int UniqueId;
        public string Content;
    }

    /// <summary>
    /// The idle reasons received so far, in a SQLite file. A reason keeps the UniqueId it got when its Id first
    /// came, so the numbers in the operator panel's XML and in recorded idle times stay valid across config
    /// versions; its text follows the latest config.
    /// </summary>
    public class IdleReasonDb
    {
        public readonly string DbFilename;

        public IdleReasonDb(string dbFilename)
        {
            this.DbFilename = dbFilename;
        }

        /// <summary>
        /// Stores the config's reasons and returns them as stored, in the config's order; null when the
        /// database cannot be opened or written.
        /// </summary>
        public IEnumerable<IdleReasonRecord> UpdateDb(ConfigMessageJson<IdleReasonConfigJson> config)
        {
            try
            {
                using (var connection = new SqliteConnection("Data Source=" + this.DbFilename))
                {
                    connection.Open();
                    using (var transaction = connection.BeginTransaction())
                    {
                        var result = new List<IdleReasonRecord>();
                        Execute(connection, "CREATE TABLE IF NOT EXISTS IdleReasons (UniqueId INTEGER PRIMARY KEY AUTOINCREMENT, Id TEXT NOT NULL UNIQUE, Content TEXT NOT NULL)", null);
                        foreach (var reason in config.Data.ReasonsForIdle)
                        {
                            if (Execute(connection, "UPDATE IdleReasons SET Content = @content WHERE Id = @id", reason) == 0)
                            {
                                Execute(connection, "INSERT INTO IdleReasons (Id, Content) VALUES (@id, @content)", reason);
                            }
                            using (var command = Command(connection, "SELECT UniqueId, Content FROM IdleReasons WHERE Id = @id", reason))
                            using (var reader = command.ExecuteReader())
                            {
                                reader.Read();
                                result.Add(new IdleReasonRecord() { UniqueId = reader.GetInt32(0), Content = reader.GetString(1) });
                            }
                        }

                        transaction.Commit();
                        return result;
                    }
                }
            }
            catch (SqliteException)
            {
                return null;
            }
        }

        private static int Execute(SqliteConnection connection, string sql, IdleReasonJson reason)
        {
            using (var command = Command(connection, sql, reason))
            {
                return command.ExecuteNonQuery();
            }
        }

        private static SqliteCommand Command(SqliteConnection connection, string sql, IdleReasonJson reason)
        {
            var command = new SqliteCommand(sql, connection);
            if (reason != null)
            {
                command.Parameters.AddWithValue("@id", reason.Id);
                command.Parameters.AddWithValue("@content", reason.Text);
            }

            return command;
        }
    }
}
