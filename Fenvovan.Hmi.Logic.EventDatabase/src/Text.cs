using System;
using System.Data.SqlServerCe;

namespace Fenvovan.Hmi.Logic.EventDatabase
{
    /// <summary>
    /// A table to handle Text data into the Event Database (in SqlCe)
    /// </summary>
    public class Text : IText, IDisposable
    {
        private SqlCeConnection connection { get; set; }

        public Text(SqlCeConnection connection)
        {
            this.connection = connection;
        }

        // Destructor
        ~Text()
        {
            Dispose();
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Returns de textual data asociated with the specified event
        /// </summary>
        /// <param name="eventId">The requested key (Guid) to search</param>
        /// <param name="transaction">An optional Sql transaction</param>
        /// <exception cref="System.Exception">Text database SQL error</exception>
        /// <returns>A record with the requested EventId data</returns>
        public ITextRecord Read(Guid? eventId, SqlCeTransaction transaction = null)
        {
            // validate parameters
            if (connection == null || connection.State != System.Data.ConnectionState.Open || eventId == null || eventId == Guid.Empty)
            {
                // A null or empty id returns null without querying, the same as an event with no
                // text rows.
                return null;
            }

            // Gets all data with the requested EventId and puts it into a TextRecord object
            ITextRecord result = new TextRecord();
            result.EventId = eventId;
            using (var command = new SqlCeCommand())
            {
                command.Connection = connection;
                // Rows are returned in [Order] sequence. The INSERT in Write never sets that
                // column.
                command.CommandText = "SELECT * FROM [Text] WHERE EventId = @eventId ORDER BY [ORDER]";
                command.Parameters.AddWithValue("@eventId", eventId.Value);
                command.Transaction = transaction;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // string value may be DbNull
                        if (reader.IsDBNull(1))
                        {
                            result.Payload.Add(string.Empty);
                        }
                        else
                        {
                            result.Payload.Add(reader.GetString(1));
                        }
                    }

                    // No rows gives null rather than an empty record. Event.ReadNext then returns
                    // the event with an empty payload.
                    if (result.Payload.Count == 0)
                    {
                        return null;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Writes a TextRecord to the SqlCe repository
        /// </summary>
        /// <param name="textRecord">A reference to the Text record, with the record to write</param>
        /// <param name="transaction">An optional SQlCe transaction</param>
        /// <exception cref="System.Exception">Text database SQL error</exception>
        /// <returns>True if success</returns>
        public bool Write(ITextRecord textRecord, SqlCeTransaction transaction = null)
        {
            // validate parameters
            if (connection == null || connection.State != System.Data.ConnectionState.Open || textRecord == null)
            {
                return false;
            }

            int result = 0;

            // inserts each line of Text into the Text.Table table
            using (var command = new SqlCeCommand())
            {
                command.Connection = connection;
                command.Transaction = transaction;

                // first delete ALL rows in the Text.Table
                command.CommandText = "DELETE FROM [Text] WHERE EventId = @eventId";
                // Write replaces rather than appends: earlier rows of the same event are removed
                // first. With a null EventId, "= NULL" matches no row, so nothing is deleted.
                command.Parameters.AddWithValue("@eventId", (object) textRecord.EventId ?? DBNull.Value);
                command.ExecuteNonQuery();

                // then re-insert the new Text into the Text.Table
                for (int idx = 0; idx < textRecord.Payload.Count; idx++)
                {
                    command.CommandText = "INSERT INTO [Text] (EventId, Payload) VALUES ( @param1, @param2 )";
                    // Cleared on each pass because the delete's @eventId and the previous row's
                    // values are still on the command.
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@param1", textRecord.EventId);
                    command.Parameters.AddWithValue("@param2", textRecord.Payload[idx]);
                    result = command.ExecuteNonQuery();
                }
            }

            // Only the last insert counts. An empty payload inserts nothing and returns false.
            return result > 0;
        }

        /// <summary>
        /// Deletes all the Textual data associated with the specified EventId
        /// </summary>
        /// <param name="eventId">The event key (Guid) to ID</param>
        /// <param name="transaction">An optional SQlCe transaction</param>
        /// <exception cref="System.Exception">Text database SQL error</exception>
        /// <returns>True if success</returns>
        public bool Delete(Guid? eventId, SqlCeTransaction transaction = null)
        {
            // validate parameters
            if (connection == null || connection.State != System.Data.ConnectionState.Open || eventId == null || eventId == Guid.Empty)
            {
                return false;
            }

            int result = 0;
            using (var command = new SqlCeCommand())
            {
                command.Connection = connection;
                command.Transaction = transaction;
                command.CommandText = "DELETE FROM [Text] WHERE EventId = @eventId";
                command.Parameters.AddWithValue("@eventId", eventId.Value);
                result = command.ExecuteNonQuery();
            }

            // Also false when the event had no rows in this table.
            return result > 0;
        }
    }
}
