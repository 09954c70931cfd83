/*
 * Reads event records one at a time from a local events database and turns each into a JSON
 * message queued on the message service under the "event" data type. The constructor opens the
 * database, an event reader and the polling settings. Unless withoutTimerLoop is set, it also
 * starts a ProducerThread that calls ExecuteStep repeatedly, and Dispose stops that thread before
 * closing the database. ExecuteStep reads the next record and converts it through
 * ProcessEventRecord into an IRecord. It adds reason text for idle time events, then builds the
 * message envelope.
 */
namespace Fenvovan.LORRERIX.WelraTo.Events
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Web.Script.Serialization;

    using Fenvovan.LORRERIX.DataAcquiring;
    using Fenvovan.LORRERIX.DataAcquiring.Events;
    using Fenvovan.LORRERIX.DataAcquiring.FileWatchers;
    using Fenvovan.LORRERIX.DataAcquiring.Json;
    using Fenvovan.LORRERIX.WelraTo.Events.Parser;
    using Fenvovan.Hmi.Logic.EventDatabase;

    public class EventClient : IEventClient, IProducer
    {
        public readonly IMessageService MessageService;

        public readonly IMetaParser MetaParser;

        public readonly IErrorLogger ErrorLogger;

        public readonly IUpdatableLookup<int, KeyValuePair<int, string>> IdleReasonLookup;

        public readonly HMIInfo HMIInfo = new HMIInfo();

        /// <summary>
        /// Null when the database file is missing or opening failed; a later ExecuteStep then
        /// throws on the read, logs it and returns false.
        /// </summary>
        public readonly Event events;

        public readonly EventDatabase eventDatabase;

        private IProducerThread _thread;

        public EventClient(
            IMessageService messageService,
            IUpdatableLookup<int, KeyValuePair<int, string>> idleReasonLookup,
            IMetaParser metaParser,
            IErrorLogger errorLogger,
            bool withoutTimerLoop,
            string dbPath = null)
        {
            this.MessageService = messageService;
            this.IdleReasonLookup = idleReasonLookup;
            this.MetaParser = metaParser;
            this.ErrorLogger = errorLogger;
            try
            {
                var path = dbPath ?? @"C:\Fenvovan\Bde\Events.sdf";

                // A missing file is logged and the constructor returns early, leaving Enabled
                // false and no database, reader or thread.
                if (!File.Exists(path))
                {
                    this.ErrorLogger.Log("Events db does not exist", ErrorLevel.critical);
                    this.Enabled = false;
                    return;
                }

                this.eventDatabase = new EventDatabase(path);
                this.events = new Event(this.eventDatabase.Connection);

                // The setting is in seconds, so a recommended 5 becomes 5000 ms.
                var stepTime = new Settings(this.eventDatabase.Connection).RecommendedPollingTimeInSeconds * 1000;
                var failStepTime = 1000;

                // An exception before this line is caught below, so Enabled stays false.
                this.Enabled = true;

                if (!withoutTimerLoop)
                {
                    // The thread starts calling ExecuteStep at once, so the reader must already be
                    // assigned above.
                    this._thread = new ProducerThread(failStepTime, stepTime, this);
                }
            }
            catch (Exception ex)
            {
                this.ErrorLogger.Log(ex.ToString(), ErrorLevel.critical);
            }
        }

        public bool Enabled { get; }

        /// <summary>
        /// True when any process with that name started at or before the time the idle reason
        /// lookup was last modified.
        /// </summary>
        public bool HMIRestartNeeded => this.HMIInfo.RestartNeeded(this.IdleReasonLookup.Modified);

        public int IdleReasonsVersion => this.IdleReasonLookup.ActiveVersion;

        public EventClientSource Source => EventClientSource.MicApi;

        public short[] Version => new short[] { 1, 0, 3 };

        public void Init()
        {
        }

        /// <summary>
        /// Returns true only when a record was read and its message queued. It returns false when
        /// nothing is waiting or when any step threw, and the exception is logged. ProducerThread
        /// picks its wait from this result.
        /// </summary>
        public bool ExecuteStep()
        {
            try
            {
                var @event = (EventRecord)this.events.ReadNext();
                if (@event != null)
                {
                    var now = DateTime.UtcNow;
                    var iRecord = this.ProcessEventRecord(@event);

                    object finalJsonChild = null;
                    List<object> errors = null;
                    Dictionary<string, object> otherStuff = new Dictionary<string, object>();

                    if (iRecord is JsonDataRecord)
                    {
                        var jsonDataRecord = iRecord as JsonDataRecord;

                        // Single requires exactly one payload string; none or several throw, and
                        // the step returns false.
                        finalJsonChild = new JsonPart(jsonDataRecord.Data.Single());

                        if (jsonDataRecord.EventType == TypeOfEvent.IdleTimeCaptured)
                        {
                            var serializer = new JavaScriptSerializer();
                            // A missing ReasonId key or a non-numeric value throws here, and the
                            // message is not sent.
                            var dictionary = serializer.Deserialize<Dictionary<string, string>>(jsonDataRecord.Data.Single());

                            // IdleTimeCaptured payloads must hold a numeric "ReasonId"; its text comes
                            // from the idle reason lookup and null becomes an empty string.
                            var reason = this.IdleReasonLookup.GetDescription(int.Parse(dictionary["ReasonId"]));
                            otherStuff.Add("ReasonText", reason.Value ?? string.Empty);
                        }

                        // JsonDataRecord.Exceptions is always a new empty list, so Errors is empty
                        // for these records.
                        errors = jsonDataRecord.Exceptions.Select(x => x.Line).ToList<object>();
                    }
                    else if (iRecord is MetaDataRecord)
                    {
                        // Each row's pairs become one dictionary; a key repeated within a row
                        // makes ToDictionary throw.
                        finalJsonChild = (iRecord as MetaDataRecord).Data.Select(
                            x => x.ParsedRows.ToDictionary(y => y.Key, y => (object)y.Value)).Cast<object>().ToList();
                        errors = ((MetaDataRecord)iRecord).Exceptions.Select(x => x.Line).ToList<object>();
                    }

                    // Copies the ticks and labels them UTC without conversion: a Local 10:00 stays
                    // 10:00.
                    DateTime normalTime = new DateTime(iRecord.CreationDate.Ticks, DateTimeKind.Utc);

                    var json = new JsonBuilder(
                        new Dictionary<string, object>
                            {
                                { "Version", this.Version },
                                { "MachineId", this.MessageService.MessageClient.MachineId },
                                { "CreationDate", normalTime },
                                { "EventType", iRecord.EventType.ToString() },
                                { "Data", finalJsonChild },
                                { "Extended", otherStuff },
                                { "Errors", errors },
                                { "Implementation", EventClientSource.MicApi.ToString() },
                                { "ForwardedTime", now }
                            }).ToJson();

                    // True is returned only after the enqueue, so an enqueue that throws counts as
                    // a failed step.
                    this.MessageService.MessageClient.EnqueueMessage(json, "event");
                    return true;
                }
            }
            catch (Exception ex)
            {
                this.ErrorLogger.Log(ex.ToString(), ErrorLevel.critical);
            }

            return false;
        }

        public void Dispose()
        {
            // The thread stops first, so no step reads the database after it is closed.
            if (this._thread != null)
            {
                this._thread.Dispose();
            }

            if (this.eventDatabase != null)
            {
                this.eventDatabase.Dispose();
            }
        }

        /// <summary>
        /// Every path ends in ProcessJsonEvent, so all records come back as JsonDataRecord; an
        /// unknown type only adds a critical log line first.
        /// </summary>
        public IRecord ProcessEventRecord(EventRecord record)
        {
            var typeOfEvent = record.TypeId;

            switch (typeOfEvent)
            {
                case TypeOfEvent.PartProgramLoaded:
                case TypeOfEvent.OperatorLoggedIn:
                case TypeOfEvent.IdleTimeCaptured:
                case TypeOfEvent.MaintenanceManagerCalculation:
                case TypeOfEvent.HmiStarted:
                    return this.ProcessJsonEvent(record);

                default:
                    this.ErrorLogger.Log("Events db - unknown data type!!!", ErrorLevel.critical);

                    return this.ProcessJsonEvent(record);
            }
        }

        /// <summary>
        /// The tuple holds the raw line plus either the parsed row or the caught exception, with
        /// the other left null, so one bad line cannot stop a batch.
        /// </summary>
        public Tuple<string, MetaDataRow, Exception> TryParse(string raw)
        {
            try
            {
                var row = this.MetaParser.Parse(raw);
                return new Tuple<string, MetaDataRow, Exception>(raw, row, null);
            }
            catch (Exception ex)
            {
                return new Tuple<string, MetaDataRow, Exception>(raw, null, ex);
            }
        }

        public IRecord ProcessJsonEvent(EventRecord record)
        {
            // Assumes CreationDate has a value; if it does not, .Value throws.
            // BLOB payloads (MaintenanceManagerCalculation) come back as the bytes of their text.
            return new JsonDataRecord(record.CreationDate.Value, record.TypeId, record.Payload.Select(x => x as string ?? System.Text.Encoding.UTF8.GetString((byte[])x)));
        }

        /// <summary>
        /// Example: lines a and b, where b throws, give one row for a and one ParseException
        /// carrying b. A parse that returns null without throwing lands in neither list.
        /// </summary>
        public IRecord ProcessMetaDataObject(ICollection<string> lines, DateTime creationDate, TypeOfEvent typeId)
        {
            // Materialised once so the two queries below do not parse every line again.
            var tuples = lines.Select(x => this.TryParse(x)).ToList();
            var goodRows = tuples.Select(x => x.Item2).Where(x => x != null).ToList();
            var badRows = tuples.Where(x => x.Item3 != null).Select(x => new ParseException(x.Item1, x.Item3)).ToList();

            return new MetaDataRecord(creationDate, typeId, goodRows, badRows);
        }
    }
}
