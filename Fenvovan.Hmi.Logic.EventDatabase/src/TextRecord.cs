/*
 * Carries one event's id and its ordered text lines for the Text table; it is filled by Text.Read
 * and by Event.Write before Text.Write.
 */
using System;
using System.Collections.Generic;

namespace Fenvovan.Hmi.Logic.EventDatabase
{
    /// <summary>
    /// Represents a single record entry in the Text.Table
    /// </summary>
    public class TextRecord : ITextRecord, IDisposable
    {
        public TextRecord()
        {
            Payload = new List<string>();
        }

        public TextRecord(Guid? eventId, List<string> payload)
        {
            EventId = eventId;
            Payload = payload;
        }

        public Guid? EventId { get; set; }

        public List<string> Payload { get; set; }

        public void Dispose()
        {
            // Clears the list itself, so a list given through the second constructor is emptied
            // for its other holders too.
            if (Payload != null)
            {
                Payload.Clear();
            }

            Payload = null;
            EventId = null;
        }
    }
}
