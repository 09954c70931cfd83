using System;
using System.Data.SqlServerCe;

namespace Fenvovan.Hmi.Logic.EventDatabase
{
    /// <summary>
    /// </summary>
    public class Event : IEvent, IDisposable
    {
        private Events events { get; set; }
        private Text text { get; set; }
        private BLOBs blobs { get; set; }
        private SqlCeConnection connection { get; set; }

        /// <summary>
        /// All three tables share the caller's connection. This class neither opens nor closes it.
        /// </summary>
        public Event(SqlCeConnection connection)
        {
            this.connection = connection;
            events = new Events(connection);
            text = new Text(connection);
            blobs = new BLOBs(connection);
        }

        /// <summary>
        /// Disposes the table helpers only. The connection stays with its owner.
        /// </summary>
        public void Dispose()
        {
            events.Dispose();
            text.Dispose();
            blobs.Dispose();
        }

        /// <summary>
        /// REads, returns and deletes the erlies event stored in the Event database.
        /// NOTE: this method hides implementation differences between the Text and BLOBs storage, thus
        /// it reads first the Events.Table and then either the Text.Table or the BLOBs.Table.
        /// </summary>
        /// <returns>An EventRecord element with the contents of the oldest event stored</returns>
        /// <exception cref="System.Exception">Any internal database error</exception>
        public IEventRecord ReadNext()
        {
            // creates a new record, defines the SQL transaction
            if (connection == null || connection.State != System.Data.ConnectionState.Open)
            {
                // A closed connection returns null, the same as an empty table, so callers cannot
                // tell the two apart.
                return null;
            }

            EventRecord result = null;
            using (var command = new SqlCeCommand())
            {
                // SQlCommand cannot be used simultaneously. Lock the database connection to this instance
                lock (connection)
                {
                    SqlCeTransaction sqlTransaction = null;
                    try
                    {
                        // Reading the oldest row, reading its payload and deleting both happen in
                        // one transaction, so an event is either fully consumed or left in place.
                        sqlTransaction = connection.BeginTransaction();

                        // reads the event from the Events.Table
                        using (EventsRecord record = (EventsRecord) events.ReadOldest(sqlTransaction))
                        {
                            // if no event is available, return null
                            if (record == null)
                            {
                                if (sqlTransaction != null)
                                {
                                    // Nothing has been changed yet. The rollback just ends the
                                    // transaction before returning.
                                    sqlTransaction.Rollback();
                                }
                                
                                return null;
                            }

                            // prepare resulting event
                            result = new EventRecord(eventId: record.EventId, creationDate: record.CreationDate, originator: record.Originator, target: record.Target, typeId: record.TypeId, payload: null);

                            // gets the payload, depending of the type of event
                            switch (record.TypeId)
                            {
                                // This list must match the one in Write. Otherwise an event is
                                // looked up in the table it was not stored in and comes back with
                                // an empty payload.
                                case TypeOfEvent.PartProgramLoaded:
                                case TypeOfEvent.OperatorLoggedIn:
                                case TypeOfEvent.IdleTimeCaptured:
                                case TypeOfEvent.HmiStarted:
                                    // read and delete payload from Text.Table
                                    using (TextRecord textRecord = (TextRecord) text.Read(eventId: record.EventId, transaction: sqlTransaction))
                                    {
                                        // A missing payload is not an error. The event is still
                                        // returned and removed, with an empty Payload list.
                                        if (textRecord != null)
                                        {
                                            // add payload to the resulting record
                                            foreach (string data in textRecord.Payload)
                                            {
                                                result.Payload.Add(data);
                                            }
                                            
                                            text.Delete(eventId: textRecord.EventId, transaction: sqlTransaction);
                                        }

                                        break;
                                    }

                                default:
                                    // reads and deletes the payload from the BLOBs.Table
                                    using (BLOBsRecord blobsRecord = (BLOBsRecord) blobs.Read(eventId: record.EventId, transaction: sqlTransaction))
                                    {
                                        if (blobsRecord != null)
                                        {
                                            // add payload to the resulting record
                                            foreach (object data in blobsRecord.Payload)
                                            {
                                                // Items come back as the bytes ByteHandler.GetBytes
                                                // stored, not necessarily the type that was
                                                // written.
                                                result.Payload.Add(data);
                                            }

                                            blobs.Delete(eventId: blobsRecord.EventId, transaction: sqlTransaction);
                                        }

                                        break;
                                    }
                            }
                        }

                        // The Events row is deleted last, after its payload rows, inside the same
                        // transaction.
                        events.Delete(result.EventId, sqlTransaction);

                        // commit transactions
                        sqlTransaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        if (sqlTransaction != null)
                        {
                            sqlTransaction.Rollback();
                        }

                        // Any failure rolls back every delete, so the next call returns the same
                        // event again.
                        throw new Exception("Error reading event from Events database", ex);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Writes an event to the Events database.
        /// </summary>
        /// <param name="eventRecord">Any eventRecord to be written</param>
        /// <exception cref="System.Exception">Any internal database error</exception>
        /// <returns>True if the event was written to the Event database</returns>
        public bool Write(IEventRecord eventRecord)
        {
            // validates parameters
            if (connection == null || connection.State != System.Data.ConnectionState.Open || eventRecord == null)
            {
                // Returns false without touching the database. Errors after this point throw
                // instead.
                return false;
            }

            // Use a table instance to write into
            // SQlCommand cannot be used simultaneously. Lock the database connection to this instance
            lock (connection)
            {
                // Write and ReadNext both lock the connection object, so the two never interleave
                // on it.
                SqlCeTransaction sqlTransaction = null;
                try
                {
                    // Execute the transaction
                    sqlTransaction = connection.BeginTransaction();

                    // Record the event into the Events.Table
                    using (var eventsRecord = new EventsRecord(eventId: eventRecord.EventId, creationDate: eventRecord.CreationDate, originator: eventRecord.Originator, target: eventRecord.Target, typeId: eventRecord.TypeId))
                    {
                        // The Events row goes in first. If the payload write throws, the rollback
                        // removes it too.
                        events.Write(eventsRecord, sqlTransaction);

                        // store the payload, depending of the type of event
                        switch (eventRecord.TypeId)
                        {
                            case TypeOfEvent.PartProgramLoaded:
                            case TypeOfEvent.OperatorLoggedIn:
                            case TypeOfEvent.IdleTimeCaptured:
                            case TypeOfEvent.HmiStarted:
                                // store payload into the Text.Table
                                using (var textRecord = new TextRecord())
                                {
                                    textRecord.EventId = eventRecord.EventId;
                                    // For these types every payload item must be a string. Any
                                    // other item throws InvalidCastException, and the whole event
                                    // is rolled back.
                                    foreach (string data in eventRecord.Payload)
                                    {
                                        textRecord.Payload.Add(data);
                                    }

                                    text.Write(textRecord, sqlTransaction);
                                }

                                break;

                            default:
                                // stores payload into the BLOBs.Table
                                using (var blobsRecord = new BLOBsRecord(eventRecord.EventId, eventRecord.Payload))
                                {
                                    // The payload list is passed as is. Each item is turned into
                                    // bytes by ByteHandler.GetBytes.
                                    blobs.Write(blobsRecord, sqlTransaction);
                                }

                                break;
                        }
                    }

                    // commit transactions
                    sqlTransaction.Commit();
                }
                catch (Exception ex)
                {
                    if (sqlTransaction != null)
                    {
                        sqlTransaction.Rollback();
                    }

                    throw new Exception("Error writing (new) event to Events database", ex);
                }
            }

            // Returns true even when the payload list was empty and no payload row was written.
            return true;
        }
    }
}
