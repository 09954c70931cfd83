/*
 * Turns four HMI occurrences into queued events in the Events database: a part program loaded, an
 * operator login, a captured idle period and an HMI start. Start must run first. It opens the
 * database at the default path and builds the Event queue on that connection, and each recording
 * method throws while Enabled is false. Every method fills its own data-contract object and
 * serializes it with DataContractJsonSerializer into one string. That string becomes the only
 * payload item of a new event record, which is passed to Event.Write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using NLog;
using ConnectionState = System.Data.ConnectionState;

namespace Fenvovan.Hmi.Logic.EventDatabase
{
    /// <summary>
    /// Deriving from MarshalByRefObject lets callers in another application domain reach this one
    /// instance through a proxy instead of receiving a copy.
    /// </summary>
    public class EventDatabaseService : MarshalByRefObject
    {
        /// <summary>
        /// Created once by Start; its Connection is the one eventQueue uses.
        /// </summary>
        private EventDatabase eventDatabase;
        /// <summary>
        /// Null until Start has built it on eventDatabase's connection.
        /// </summary>
        private Event eventQueue;
        /// <summary>
        /// PartProgramLoaded searches for this marker before MetaKeyModified and then uses only
        /// whichever of the two it found.
        /// </summary>
        private const string MetaKeyOrigin = "(%%META";
        private const string MetaKeyModified = "(::META";

        // Create NLog logger
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// A null lease tells the remoting runtime never to expire this object, so a client's proxy
        /// stays valid however long it is idle.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            // Retorno null para el servicio infinito
            return null;
        }

        /// <summary>
        /// One lock per event kind: two calls of the same kind wait for each other, while different
        /// kinds build their payloads side by side and only meet at the connection lock inside
        /// Event.Write.
        /// </summary>
        private object semPartProgramLoaded = new object();
        private object semOperatorLoggedIn = new object();
        private object semIdleTimeCaptured = new object();
        private object semHmiStarted = new object();

        public EventDatabaseService()
        {
        }

        /// <summary>
        /// Can be called repeatedly, since each part is built only while still null. If the
        /// EventDatabase constructor throws (file missing or schema version too new), eventQueue
        /// stays null and Enabled remains false.
        /// </summary>
        public void Start()
        {
            if (eventDatabase == null)
            {
                eventDatabase = new EventDatabase(path: EventDatabase.DatabasePath);
            }

            if (eventQueue == null)
            {
                eventQueue = new Event(eventDatabase.Connection);
            }
        }

        public bool Enabled
        {
            get
            {
                // eventDatabase is tested for null before its Connection is read.
                return (eventDatabase != null &&
                        eventDatabase.Connection.State == ConnectionState.Open &&
                        eventQueue != null);
            }
        }

        /// <summary> 
        /// Stores the PartProgramLoaded event into the database
        /// </summary>
        [DataContract]
        internal class DataContractPartProgramLoaded
        {
            /// <summary>
            /// DataMember also applies to internal fields, so this becomes the JSON key "Filename".
            /// </summary>
            [DataMember] internal string Filename = "";
            /// <summary>
            /// Starts empty, so a program without META lines still serializes an empty array.
            /// </summary>
            [DataMember] internal List<string> MetaLines = new List<string>();

            public DataContractPartProgramLoaded(string pathAndFileName)
            {
                this.Filename = pathAndFileName;
            }
        }

        public void PartProgramLoaded(string pathAndName, string program)
        {
            if (!Enabled)
            {
                throw new Exception("Event Database not available");
            }

            lock (semPartProgramLoaded)
            {
                try
                {
                    DataContractPartProgramLoaded contract = new DataContractPartProgramLoaded(pathAndName);

                    int startPosition = 0;
                    int endPosition = 0;
                    
                    // get ordered META lines
                    string metaKey;
                    // The first key found decides the search. If "(%%META" occurs anywhere, lines
                    // with "(::META" are never collected. IndexOf finds a key anywhere, not only
                    // at a line start.
                    if ((startPosition = program.IndexOf(EventDatabaseService.MetaKeyOrigin)) != -1)
                    {
                        metaKey = EventDatabaseService.MetaKeyOrigin;
                    }
                    else if ((startPosition = program.IndexOf(EventDatabaseService.MetaKeyModified)) != -1)
                    {
                        metaKey = EventDatabaseService.MetaKeyModified;
                    }
                    else
                    {
                        // An empty key means no META lines; startPosition is then -1 from the
                        // second search.
                        metaKey = "";
                    }

                    if (startPosition != -1)
                    {
                        // A META line must end with Environment.NewLine. One on the last line
                        // without a trailing newline raises this exception, and the catch below
                        // wraps it.
                        if ((endPosition = program.IndexOf(Environment.NewLine, startPosition)) == -1)
                        {
                            throw new Exception("Error in META data of current program: EOL not found");
                        }
                    }

                    // The new record takes its id, date, originator and target from EventsRecord
                    // defaults; disposing it after the write clears the id and date.
                    using (var eventRecord = (EventRecord) EventRecord.NewEventRecord(TypeOfEvent.PartProgramLoaded))
                    {
                        if (metaKey != "")
                        {
                            // Example with a two-character newline: in "(::META a\r\nG1\r\n(::META
                            // b\r\n" the first line spans 0 to 9 and yields "(%%META a". The
                            // search resumes at 11, finds the next key at 15 and its end at 24,
                            // and yields "(%%META b". nextLinePosition becomes 26, the text
                            // length, so the loop stops.
                            int length = endPosition - startPosition;
                            var subString = program.Substring(startPosition, length);
                            // Replace rewrites every "::" in the line, not only the marker, so
                            // lines found with either key are stored starting with "(%%META".
                            contract.MetaLines.Add(subString.Replace(oldValue: "::", newValue: "%%"));
                            var nextLinePosition = endPosition + Environment.NewLine.Length;
                            // Stops at the end of the text or when no later occurrence of the
                            // chosen key exists.
                            while (nextLinePosition < program.Length)
                            {
                                if ((startPosition = program.IndexOf(metaKey, nextLinePosition)) == -1)
                                {
                                    break;
                                }

                                if ((endPosition = program.IndexOf(Environment.NewLine, startPosition)) == -1)
                                {
                                    throw new Exception("Error in META data of current program: EOL not found");
                                }

                                length = endPosition - startPosition;
                                subString = program.Substring(startPosition, length);
                                contract.MetaLines.Add(subString.Replace(oldValue: "::", newValue: "%%"));
                                nextLinePosition = endPosition + Environment.NewLine.Length;
                            }
                        }

                        // Writes the contract as JSON into memory, then rewinds the stream so the
                        // StreamReader reads the whole JSON back as a single string.
                        var ser = new DataContractJsonSerializer(typeof (DataContractPartProgramLoaded));
                        var ms = new MemoryStream();
                        ser.WriteObject(ms, contract);
                        ms.Position = 0;
                        var sr = new StreamReader(ms);
                        eventRecord.Payload.Add(sr.ReadToEnd());

                        // PartProgramLoaded is one of the types Event.Write stores in the Text
                        // table, so the JSON is kept as text, inside that method's own
                        // transaction.
                        this.eventQueue.Write(eventRecord);
                    }
                }
                catch (Exception ex)
                {
                    // Failures from Event.Write arrive already wrapped, so the database error ends
                    // up two InnerException levels down.
                    throw new Exception("EventDatabaseService.PartProgramLoaded failed: ", ex);
                }
            }
        }

        /// <summary>
        /// Stores the OperatorLoggedIn event into the database
        /// </summary>
        [DataContract]
        internal class DataContractOperatorLoggedIn
        {
            /// <summary>
            /// The only member, so the JSON payload is an object with the single key "Operator".
            /// </summary>
            [DataMember] internal string Operator;

            public DataContractOperatorLoggedIn(string userName)
            {
                Operator = userName;
            }
        }

        /// <summary>
        /// Stores the OperatorLoggedIn event into the database
        /// </summary>
        /// <param name="userName">The username of the operator that logged in</param>
        public void OperatorLoggedIn(string userName)
        {
            if (!Enabled)
            {
                throw new Exception("Event Database not available");
            }

            lock (semOperatorLoggedIn)
            {
                try
                {
                    // Create a DataContract object, add the operator
                    var contract = new DataContractOperatorLoggedIn(userName);

                    // Create a new eventRecord and add this object in Json format
                    using (var eventRecord = (EventRecord) EventRecord.NewEventRecord(TypeOfEvent.OperatorLoggedIn))
                    {
                        // Same JSON path as PartProgramLoaded; Event.Write also routes
                        // OperatorLoggedIn to the Text table.
                        var ser = new DataContractJsonSerializer(typeof (DataContractOperatorLoggedIn));
                        var ms = new MemoryStream();
                        ser.WriteObject(ms, contract);
                        ms.Position = 0;
                        var sr = new StreamReader(ms);
                        eventRecord.Payload.Add(sr.ReadToEnd());

                        // Store the record into the database
                        this.eventQueue.Write(eventRecord);
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("EventDatabaseService.OperatorLoggedIn failed: ", ex);
                }
            }
        }

        /// <summary>
        /// Stores the IdleTimeCaptured event into the database
        /// </summary>
        [DataContract]
        internal class DataContractIdleTimeCaptured
        {
            /// <summary>
            /// DataContractJsonSerializer writes DateTime values in its own "\/Date(...)\/" form,
            /// not as ISO 8601 text.
            /// </summary>
            [DataMember] internal DateTime StartTimeStamp;
            [DataMember] internal DateTime EndTimeStamp;
            [DataMember] internal int ReasonId;

            /// <summary>
            /// Stores the values as given; neither the order of the two times nor reasonId is
            /// checked.
            /// </summary>
            public DataContractIdleTimeCaptured(DateTime startTimeStamp, DateTime endTimeStamp, int reasonId)
            {
                StartTimeStamp = startTimeStamp;
                EndTimeStamp = endTimeStamp;
                ReasonId = reasonId;
            }
        }

        /// <summary>
        /// Stores the IdleTimeCaptured event into the database
        /// </summary>
        /// <param name="reasonId"> The Id of the reason involved in idle time captured</param>
        public void IdleTimeCaptured(int reasonId, DateTime startTime, DateTime endTime)
        {
            if (!Enabled)
            {
                throw new Exception("Event Database not available");
            }

            lock (semIdleTimeCaptured)
            {
                try
                {
                    // Create a DataContract object, add the rason Id
                    DataContractIdleTimeCaptured contract = new DataContractIdleTimeCaptured(startTime, endTime, reasonId);

                    // Create a new eventRecord and add this object in Json format
                    using (var eventRecord = (EventRecord) EventRecord.NewEventRecord(TypeOfEvent.IdleTimeCaptured))
                    {
                        // Serialized the same way as the other events and stored as one text line,
                        // since IdleTimeCaptured is among Event.Write's text types.
                        var ser = new DataContractJsonSerializer(typeof (DataContractIdleTimeCaptured));
                        var ms = new MemoryStream();
                        ser.WriteObject(ms, contract);
                        ms.Position = 0;
                        var sr = new StreamReader(ms);
                        eventRecord.Payload.Add(sr.ReadToEnd());

                        // Store the record into the database
                        eventQueue.Write(eventRecord);
                    }
                }
                catch (Exception ex)
                {
                    // Wraps every failure, including the "Event Database not available" case only
                    // if raised inside the lock; the Enabled check above throws unwrapped.
                    throw new Exception("EventDatabaseService.IdleTimeCaptured failed: ", ex);
                }
            }
        }

        /// <summary>
        /// Stores the HmiStarted event into the database
        /// </summary>
        [DataContract]
        internal class DataContractHmiStarted
        {
            /// <summary>
            /// With the default argument of HmiStarted this is an empty string, serialized as "",
            /// not null.
            /// </summary>
            [DataMember] internal string Comment;

            public DataContractHmiStarted(string comment)
            {
                Comment = comment;
            }
        }

        /// <summary>
        /// Stores the HmiStarted event into the database
        /// </summary>
        public void HmiStarted(string comment = "")
        {
            if (!Enabled)
            {
                throw new Exception("Event Database not available");
            }

            lock (semHmiStarted)
            {
                try
                {
                    // Create a DataContract object, add the comment
                    var contract = new DataContractHmiStarted(comment);

                    // Create a new eventRecord and add this object in Json format
                    using (var eventRecord = (EventRecord) EventRecord.NewEventRecord(TypeOfEvent.HmiStarted))
                    {
                        // Same JSON path again; HmiStarted is the fourth type Event.Write sends to
                        // the Text table.
                        var ser = new DataContractJsonSerializer(typeof (DataContractHmiStarted));
                        var ms = new MemoryStream();
                        ser.WriteObject(ms, contract);
                        ms.Position = 0;
                        var sr = new StreamReader(ms);
                        eventRecord.Payload.Add(sr.ReadToEnd());

                        // Store the record into the database
                        eventQueue.Write(eventRecord);
                    }
                }
                catch (Exception ex)
                {
                    // Wrapping matches the other three methods, so callers can handle all of them
                    // the same way.
                    throw new Exception("EventDatabaseService.HmiStarted failed: ", ex);
                }
            }
        }
    }
}
