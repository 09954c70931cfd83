using Fenvovan.LORRERIX.Mic.Services;
using System;

namespace Fenvovan.LORRERIX.Mic.Processors
{
    /// <summary>
    /// The time covered by a run of messages, from the start of the first one to the end of the
    /// latest one. Message is the first message.
    /// </summary>
    public class TimeSlotInfo
    {
        public readonly DateTime Start;
        public DateTime End { get; private set; }
        public TimeSpan TimeSlotDuration { get; private set; }
        public readonly MonitoringParsed Message;

        public TimeSlotInfo(DateTime start, DateTime end, TimeSpan duration, MonitoringParsed message)
        {
            Start = start;
            End = end;
            TimeSlotDuration = duration;
            Message = message;
        }

        public void Update(MonitoringParsed message, TimeSpan duration)
        {
            // The slot only grows, so passing the first message again changes nothing.
            End = End.Max(message.Public.EventTimestampStart + duration);
            TimeSlotDuration = End - Start;
        }
    }
}
