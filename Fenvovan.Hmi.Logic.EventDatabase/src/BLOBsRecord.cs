/*
 * Carries one event's id and ordered payload items for the BLOBs table: BLOBs.Read fills it row by
 * row, and Event.Write wraps a caller's list in it.
 */
using System;
using System.Collections.Generic;

namespace Fenvovan.Hmi.Logic.EventDatabase
{
    /// <summary>
    /// Represents a single record entry in the BLOBs.Table
    /// </summary>
    public class BLOBsRecord : IBLOBsRecord, IDisposable
    {
        public BLOBsRecord()
        {
            Payload = new List<object>();
        }

        public BLOBsRecord(Guid? eventId, List<object> payload)
        {
            EventId = eventId;
            Payload = payload;
        }

        public Guid? EventId { get; set; }

        public List<object> Payload { get; set; }

        /// <summary>
        /// Only drops the references; a list passed to the constructor is left intact.
        /// </summary>
        public void Dispose()
        {
            EventId = null;
            Payload = null;
        }
    }
}
