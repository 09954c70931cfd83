using Fenvovan.LORRERIX.Mic.Constants;
using Fenvovan.LORRERIX.Mic.Dto;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Fenvovan.LORRERIX.Mic.Processors
{
    /// <summary>
    /// One controller error from the message that first showed it (START) to the first message
    /// without it (END).
    /// </summary>
    public class ErrorOut
    {
        public string MessageType => "machine_error";

        public string MessageVersion => MessageVersions.Errors;

        public string MachineId { get; }

        public string EventId { get; }

        public DateTime EventTimestampStart { get; }

        public DateTime? EventTimestampEnd { get; private set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public MessageState State { get; private set; }

        public Error Error { get; }

        public ErrorOut(string machineId, string eventId, DateTime eventTimestampStart, Error error)
        {
            MachineId = machineId;
            EventId = eventId;
            EventTimestampStart = eventTimestampStart;
            State = MessageState.START;
            Error = error;
        }

        public void End(DateTime eventTimestampEnd)
        {
            EventTimestampEnd = eventTimestampEnd;
            State = MessageState.END;
        }
    }
}
