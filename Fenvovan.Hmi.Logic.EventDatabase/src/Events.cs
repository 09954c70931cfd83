/*
 * Reads and writes rows of the Events table over a SqlCeConnection that the caller opens and
 * passes in. Every method returns null or false without querying when that connection is missing
 * or not open. Read and ReadOldest copy the reader's columns by position into a new EventsRecord,
 * including Order through SetOrder, since Write never sets Order. ReadOldest picks the row with
 * the lowest Order among rows whose Target is this process's originator string or empty. Write
 * updates by EventId and falls back to an insert, and every call can join an optional transaction.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;

namespace Fenvovan.Hmi.Logic.EventDatabase
{
	public class Events : IEvents, IDisposable
	{
        /// <summary>
        /// Supplied by the caller and not owned here: Dispose leaves it untouched, and each method
        /// checks that it is open before use.
        /// </summary>
        private SqlCeConnection     connection                              { get; set; }

        public Events(SqlCeConnection connection)
        {
            this.connection = connection;
        }

        ~Events()
        {
            Dispose();
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Returns null for Guid.Empty, for a closed connection, or when no row has this EventId;
        /// otherwise it returns the first matching row. A null transaction runs the command outside
        /// any transaction.
        /// </summary>
        public IEventsRecord Read(Guid eventId, SqlCeTransaction transaction = null)
        {
            if (connection == null ||
                connection.State != ConnectionState.Open ||
                eventId == Guid.Empty)
            {
                return null;
            }

            var eventsRecord            = new EventsRecord
            {
                EventId                 = eventId,
            };

            using (var command = new SqlCeCommand())
            {
                command.Connection      = connection;
                command.Transaction     = transaction;

                // The Guid is embedded in the SQL text in its default 36-character hyphenated
                // form.
                command.CommandText     = string.Format("SELECT * FROM [Events] WHERE EventId = '{0}'", eventId.ToString());
                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        // Columns are read by position (2 CreationDate, 3 Originator, 4 Target, 5
                        // TypeId, 6 Order), so the table's column order must match. CreationDate
                        // is the only column checked for NULL.
                        eventsRecord.CreationDate                           = reader.IsDBNull(2) ? (DateTime?)null : (DateTime?)reader.GetDateTime(2);
                        eventsRecord.Originator                             = reader.GetString(3);
                        eventsRecord.Target                                 = reader.GetString(4);
                        // The cast accepts any integer, so a stored number that is no TypeOfEvent
                        // member still yields an enum value.
                        eventsRecord.TypeId                                 = (TypeOfEvent)reader.GetInt32(5);
                        eventsRecord.SetOrder(reader.GetInt32(6));
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            return eventsRecord;
        }

        /// <summary>
        /// Runs two queries: the smallest Order among rows for this originator or with an empty
        /// Target, then the full row with that Order. Example: Orders 3 (Target 'other'), 5 (Target
        /// = originator) and 7 (Target '') give MIN 5.
        /// </summary>
        public IEventsRecord ReadOldest(SqlCeTransaction transaction = null)
        {
            if (connection == null ||
                connection.State != ConnectionState.Open)
            {
                return null;
            }

            var eventsRecord = new EventsRecord();

            using (var command = new SqlCeCommand())
            {
                // This temporary record is built only for its Originator, the user\application
                // string that NewEventsRecord stamps. Disposing it clears that temporary record,
                // not the one returned.
                using (var eventRecord = EventsRecord.NewEventsRecord(TypeOfEvent.PartProgramLoaded) as EventsRecord)
                {
                    command.Connection      = connection;
                    command.Transaction     = transaction;

                    command.CommandText     = "SELECT MIN([Order]) FROM [Events] WHERE (Target = @originator OR Target = '')";
                    command.Parameters.AddWithValue("@originator", eventRecord.Originator ?? string.Empty);
                    var order = command.ExecuteScalar();
                    // MIN over no matching rows yields DBNull, so null is returned when no row
                    // matches.
                    if (order == null || order == DBNull.Value)
                    {
                        return null;
                    }

                    command.Parameters.Clear();
                    // The scalar is formatted into the SQL as a number, and the same command
                    // object is reused for the row query once its parameters are cleared.
                    command.CommandText = string.Format("SELECT * FROM [Events] WHERE [Order] = {0}", order);
                }

                using (var reader           = command.ExecuteReader())
                {
                    // If several rows share that Order, only the first one the reader returns is
                    // used. Column 0 supplies EventId here because no id was passed in.
                    if (reader.Read())
                    {
                        eventsRecord.EventId                                = reader.GetGuid(0);
                        eventsRecord.CreationDate                           = reader.IsDBNull(2) ? (DateTime?)null : (DateTime?)reader.GetDateTime(2);
                        eventsRecord.Originator                             = reader.GetString(3);
                        eventsRecord.Target                                 = reader.GetString(4);
                        eventsRecord.TypeId                                 = (TypeOfEvent)reader.GetInt32(5);
                        eventsRecord.SetOrder(reader.GetInt32(6));
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            return eventsRecord;
        }

        /// <summary>
        /// Updates the row with the same EventId first and inserts when the update affects no rows,
        /// as EventId is no key of the table. Order is not among the written columns. Returns true if
        /// either statement touched a row.
        /// </summary>
        public bool Write(IEventsRecord eventsRecord, SqlCeTransaction transaction = null)
        {
            if (connection == null ||
                connection.State != ConnectionState.Open ||
                eventsRecord == null)
            {
                return false;
            }

            var rowsAffected        = 0;
            using (var command      = new SqlCeCommand())
            {
                command.Connection  = connection;
                command.Transaction = transaction;

                // The two statements map the parameter names differently: @value1 is CreationDate
                // here and @value5 is the EventId.
                command.CommandText = "UPDATE [Events] SET CreationDate = @value1, Originator = @value2, Target = @value3, TypeId = @value4 WHERE EventId = @value5";
                command.Parameters.AddWithValue("@value1", eventsRecord.CreationDate);
                command.Parameters.AddWithValue("@value2", eventsRecord.Originator);
                command.Parameters.AddWithValue("@value3", eventsRecord.Target);
                command.Parameters.AddWithValue("@value4", eventsRecord.TypeId);
                command.Parameters.AddWithValue("@value5", eventsRecord.EventId);
                rowsAffected = command.ExecuteNonQuery();
                // If several rows share the EventId, the update rewrites all of them and no insert
                // follows. An inserted row's Order is left to the table definition.
                if (rowsAffected == 0)
                {
                    command.CommandText = "INSERT INTO [Events] (EventId, CreationDate, Originator, Target, TypeId) VALUES ( @value1, @value2, @value3, @value4, @value5 )";
                    // The insert binds the same parameter names to different fields, so the old
                    // bindings must be dropped first.
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@value1", eventsRecord.EventId);
                    command.Parameters.AddWithValue("@value2", eventsRecord.CreationDate);
                    command.Parameters.AddWithValue("@value3", eventsRecord.Originator);
                    command.Parameters.AddWithValue("@value4", eventsRecord.Target);
                    command.Parameters.AddWithValue("@value5", eventsRecord.TypeId);
                    rowsAffected = command.ExecuteNonQuery();
                }
            }

            return rowsAffected > 0;
        }

        /// <summary>
        /// Returns false for a null or empty id or a closed connection. Returns true when at least
        /// one row was removed, including when several rows share the id.
        /// </summary>
        public bool Delete(Guid? eventId, SqlCeTransaction transaction = null)
        {
            if (connection == null ||
                connection.State != ConnectionState.Open ||
                eventId == null ||
                eventId == Guid.Empty)
            {
                return false;
            }

            var rowsAffected        = 0;
            using (var command      = new SqlCeCommand())
            {
                command.Connection  = connection;
                command.Transaction = transaction;

                command.CommandText = string.Format("DELETE FROM [Events] WHERE EventId = '{0}'", eventId.ToString());
                rowsAffected        = command.ExecuteNonQuery();
            }

            return rowsAffected > 0;
        }
    }
}
