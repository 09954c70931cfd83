using System;
using System.Collections.Generic;

namespace Fenvovan.Hmi.Logic.EventDatabase
{
    /// <summary>
    /// Implements EventDatabase record event and basic methods, such as constructors and finalizer
    /// </summary>
    public class EventRecord : IEventRecord, IDisposable
    {
        public EventRecord()
        {
        }

        /// <summary>
        /// A null payload is replaced by an empty list. A given list is kept by reference, not
        /// copied, so later changes to it show in the record.
        /// </summary>
        public EventRecord(Guid? eventId, DateTime? creationDate, string originator, string target, TypeOfEvent typeId, List<object> payload = null)
        {
            EventId = eventId;
            CreationDate = creationDate;
            Originator = originator;
            Target = target;
            TypeId = typeId;
            if (payload == null)
            {
                Payload = new List<object>();
            }
            else
            {
                Payload = payload;
            }
        }

        public Guid? EventId { get; set; }

        public DateTime? CreationDate { get; set; }

        public string Originator { get; set; }

        public string Target { get; set; }

        public TypeOfEvent TypeId { get; set; }

        public List<object> Payload { get; set; }

        /// <summary>
        /// Creates a new record initialized with default self-calculated values for the specified type of event
        /// </summary>
        /// <param name="typeOfEvent">The type of event to create</param>
        /// <returns>The new event record</returns>
        public static IEventRecord NewEventRecord(TypeOfEvent typeOfEvent)
        {
            EventRecord eventRecord = new EventRecord();
            eventRecord.Initialize(typeOfEvent);
            return eventRecord;
        }

        /// <summary>
        /// Initializes an empty record with default self-calculated values, defined by the constructor method defined in the EventsRecord table model
        /// </summary>
        /// <param name="typeOfEvent">The type of event to initialize</param>
        private void Initialize(TypeOfEvent typeOfEvent)
        {
            // Id, creation date, originator and target come from EventsRecord.NewEventsRecord, so
            // a new record gets the same defaults as the table model.
            using (EventsRecord eventsRecord = (EventsRecord) EventsRecord.NewEventsRecord(typeOfEvent))
            {
                EventId = eventsRecord.EventId;
                CreationDate = eventsRecord.CreationDate;
                Originator = eventsRecord.Originator;
                Target = eventsRecord.Target;
                TypeId = eventsRecord.TypeId;
            }

            Payload = new List<object>();
        }

        /// <summary>
        /// Clears only the id and the date. Payload and the other fields stay readable after
        /// disposal.
        /// </summary>
        public void Dispose()
        {
            CreationDate = null;
            EventId = null;
        }
    }
}
