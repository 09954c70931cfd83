/*
 * Holds one Events row in memory and creates new rows stamped for the current process.
 * NewEventsRecord gives a fresh Guid, the current UTC time, an empty Target and an Originator. The
 * Originator is built once per process from the Windows account name and the executing assembly
 * name. Order is filled only through SetOrder when Events reads a row back.
 */
using System;
using System.Reflection;
using System.Security.Principal;

namespace Fenvovan.Hmi.Logic.EventDatabase
{
	public class EventsRecord : IEventsRecord, IDisposable
	{
        public Guid?                EventId                                 { get; set; }
        public DateTime?            CreationDate                            { get; set; }
        public string               Originator                              { get; set; }
        public string               Target                                  { get; set; }
        public TypeOfEvent          TypeId                                  { get; set; }
        public int                  Order                                   { get; private set; }

        /// <summary>
        /// Static initializers run in text order, so user and application must stay above
        /// originator, which reads them.
        /// </summary>
        private static string       user                                    = WindowsIdentity.GetCurrent().Name;
        private static string       application                             = Assembly.GetExecutingAssembly().GetName().Name;
        /// <summary>
        /// Joined as user\application and cut to 49 characters; for example, a 60-character result
        /// keeps only its first 49 characters.
        /// </summary>
        private static string       originator                              = Truncate(string.Format("{0}\\{1}", user, application), 49);

        public static IEventsRecord NewEventsRecord(TypeOfEvent typeOfEvent)
        {
            var eventsRecord            = new EventsRecord();
            eventsRecord.Initialize(typeOfEvent);
            return eventsRecord;
        }

        public void SetOrder(int order)
        {
            Order = order;
        }

        public EventsRecord()
        { }

        public EventsRecord(Guid? eventId, DateTime? creationDate, string originator, string target, TypeOfEvent typeId)
        {
            EventId         = eventId;
            CreationDate    = creationDate;
            Originator      = originator;
            Target          = target;
            TypeId          = typeId;
        }

        private void Initialize(TypeOfEvent typeOfEvent)
        {
            EventId         = Guid.NewGuid();
            CreationDate    = DateTime.UtcNow;
            Originator      = originator;
            Target          = string.Empty;
            TypeId          = typeOfEvent;
        }

        /// <summary>
        /// Clears only EventId and CreationDate; the record can still be refilled through its
        /// setters afterwards.
        /// </summary>
        public void Dispose()
        {
            CreationDate    = null;
            EventId         = null;
        }

        /// <summary>
        /// Null or empty values, or a maxLength below 1, come back unchanged.
        /// </summary>
        private static string Truncate(string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value) || maxLength < 1)
            {
                return value;
            }

            if (value.Length > maxLength)
            {
                return value.Substring(0, maxLength);
            }

            return value;
        }
	}
}
