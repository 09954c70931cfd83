using System;
using System.Data.SqlServerCe;

namespace Fenvovan.Hmi.Logic.EventDatabase
{
    /// <summary>
    /// A table to handle BLOBs into the Event Database (in SqlCe)
    /// </summary>
    public class BLOBs : IBLOBs, IDisposable
    {
        private SqlCeConnection connection { get; set; }

        public BLOBs(SqlCeConnection connection)
        {
            this.connection = connection;
        }

        // Destructor
        ~BLOBs()
        {
            Dispose();
        }

        /// <summary>
        /// Holds no resources. The connection belongs to EventDatabase.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Returns the BLOB Record for the specified event Id
        /// </summary>
        /// <param name="eventId">The requested key (Guid) to search</param>
        /// <param name="transaction">An eventual SQL transaction</param>
        /// <exception cref="System.Exception">BLOB database SQL error</exception>
        /// <returns>The requested BLOB</returns>
        public IBLOBsRecord Read(Guid? eventId, SqlCeTransaction transaction = null)
        {
            // validate parameters
            if (connection == null || connection.State != System.Data.ConnectionState.Open || eventId == null || eventId == Guid.Empty)
            {
                // A null or empty id returns null without querying, the same as an id with no
                // rows.
                return null;
            }

            IBLOBsRecord result = new BLOBsRecord();
            result.EventId = eventId;

            using (var command = new SqlCeCommand())
            {
                command.Connection = connection;
                command.Transaction = transaction;
                // Rows come back in [Order] sequence. The INSERT in Write never sets that column.
                command.CommandText = "SELECT * FROM [BLOBs] WHERE EventId = @eventId ORDER BY [Order]";
                command.Parameters.AddWithValue("@eventId", eventId.Value);

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // null values cannot be marshaled
                        if (reader.IsDBNull(1))
                        {
                            // A database null is kept as a null item, so later items keep their
                            // positions.
                            result.Payload.Add(null);
                        }
                        else
                        {
                            // Deserialize the object from a marshaling op
                            long length = reader.GetBytes(1, 0L, null, 0, 0);
                            byte[] byteValue = new byte[length];
                            reader.GetBytes(1, 0L, byteValue, 0, (int) length);
                            // The stored bytes carry no type, so the item comes back as those
                            // bytes.
                            result.Payload.Add(byteValue);
                        }
                    }

                    if (result.Payload.Count == 0)
                    {
                        return null;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Writes a BLOBsRecord to the SqlCe repository
        /// </summary>
        /// <param name="blobsRecord">A reference to the BLOBs record, with the record to write</param>
        /// <param name="transaction">An optional SQlCe transaction</param>
        /// <exception cref="System.Exception">BLOB database SQL error</exception>
        /// <returns>True if success</returns>
        public bool Write(IBLOBsRecord blobsRecord, SqlCeTransaction transaction = null)
        {
            // validate parameters
            if (connection == null || connection.State != System.Data.ConnectionState.Open || blobsRecord == null)
            {
                return false;
            }

            int result = 0;

            using (var command = new SqlCeCommand())
            {
                command.Connection = connection;
                command.Transaction = transaction;

                // first delete ALL rows in the BLOBs.Table
                command.CommandText = "DELETE FROM [BLOBs] WHERE EventId = @eventId";
                // Write replaces rather than appends: earlier rows of the same event are removed
                // first. With a null EventId, "= NULL" matches no row, so nothing is deleted.
                command.Parameters.AddWithValue("@eventId", (object) blobsRecord.EventId ?? DBNull.Value);
                command.ExecuteNonQuery();

                // then re-insert the new BLOB into the BLOBs.Table
                for (int idx = 0; idx < blobsRecord.Payload.Count; idx++)
                {
                    command.CommandText = "INSERT INTO [BLOBs] (EventId, Payload) VALUES ( @param1, @param2 )";
                    // Cleared on each pass because the delete's @eventId and the previous row's
                    // values are still on the command.
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@param1", blobsRecord.EventId);

                    // serialize the object to a marshaling op
                    command.Parameters.AddWithValue("@param2", ByteHandler.GetBytes(blobsRecord.Payload[idx]));
                    result = command.ExecuteNonQuery();
                }
            }

            // Only the last insert counts. An empty payload inserts nothing and returns false.
            return result > 0;
        }

        /// <summary>
        /// Deletes all the BLOB data associated with the specified EventId
        /// </summary>
        /// <param name="eventId">The event key (Guid) to ID</param>
        /// <param name="transaction">An optional SQlCe transaction</param>
        /// <exception cref="System.Exception">BLOB database SQL error</exception>
        /// <returns>True if success</returns>
        public bool Delete(Guid? eventId, SqlCeTransaction transaction = null)
        {
            // validates parameters
            if (connection == null || connection.State != System.Data.ConnectionState.Open || eventId == null || eventId == Guid.Empty)
            {
                return false;
            }

            int result = 0;

            using (var command = new SqlCeCommand())
            {
                command.Connection = connection;
                command.Transaction = transaction;
                command.CommandText = "DELETE FROM [BLOBs] WHERE EventId = @eventId";
                command.Parameters.AddWithValue("@eventId", eventId.Value);
                result = command.ExecuteNonQuery();
            }

            // Also false when the event had no rows in this table.
            return result > 0;
        }
    }
}
