/*
 * A monitoring event ready to serialize: machine identity, status, part program, operator and
 * counters over a span from EventTimestampStart to TimestampCurrent. Copies are derived rather
 * than changed in place. Split starts a copy at a later time, and ForSending fixes the end time,
 * state, event id and a Duration counter. Each copy gets its own Counters dictionary, while
 * referenced objects such as PartProgram and Operator are shared with the source.
 */
using Fenvovan.LORRERIX.Mic.Dto;
using Fenvovan.LORRERIX.Mic.DtoOut;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenvovan.LORRERIX.Mic.Services
{
    public class MonitoringOut
    {
        public Dictionary<string, double> Counters { get; private set; }

        public readonly String CustomerCode;

        public readonly bool LorrerixReloadNeeded;

        public readonly bool InchActive;

        public readonly bool Locked;

        public readonly String MachineId;

        /// <summary>
        /// StringEnumConverter writes the status by name rather than as a number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public readonly MachineStatus? MachineStatus;

        public readonly String MessageType;

        public readonly String MessageVersion;

        public readonly PartProgramOut PartProgram;

        public readonly bool ProgramInProgrees;

        public readonly double TimeSinceLastSync;

        public readonly OperatorLoggedInData Operator;

        public String EventId { get; private set; }

        public DateTime EventTimestampStart { get; private set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public MessageState State { get; private set; }
        public DateTime TimestampCurrent { get; private set; }

        public TimeSpan GetDuration()
        {
            return TimestampCurrent - EventTimestampStart;
        }

        /// <summary>
        /// Clips the event span to a window. Example: an event from 10:00 to 10:10 with a window
        /// from 10:05 to 10:20 gives 5 minutes. A span wholly outside the window gives a negative
        /// duration.
        /// </summary>
        public TimeSpan GetDuration(DateTime minStart, DateTime maxEnd)
        {
            var start = EventTimestampStart.Max(minStart);
            var end = TimestampCurrent.Min(maxEnd);

            return end - start;
        }


        /// <summary>
        /// The copy keeps TimestampCurrent and every other field; only its start moves to
        /// startTime, so it covers the remainder of the original span.
        /// </summary>
        public MonitoringOut Split(DateTime startTime)
        {
            // Shallow copy with its own Counters dictionary, so sums into the clone leave the
            // original as it was.
            var cloned = this.MemberwiseClone() as MonitoringOut;
            cloned.Counters = new Dictionary<string, double>(Counters);
            cloned.EventTimestampStart = startTime;
            return cloned;
        }

        public MonitoringOut ForSending(DateTime endTime, MessageState messageState, String eventId)
        {
            var cloned = this.MemberwiseClone() as MonitoringOut;
            cloned.TimestampCurrent = endTime;

            // The clone gets its own Counters, so each message keeps its own Duration.
            cloned.Counters = new Dictionary<string, double>(Counters);
            // Example: start 10:00:00 and endTime 10:00:30 store a Duration of 30, overwriting any
            // earlier Duration in the copy.
            cloned.Counters["Duration"] = cloned.GetDuration().TotalSeconds;
            cloned.State = messageState;
            cloned.EventId = eventId;

            return cloned;
        }

        /// <summary>
        /// Fields are readonly and the counters, timestamps, state and id are set privately;
        /// changed copies are made only through Split and ForSending.
        /// </summary>
        public MonitoringOut(string messageType, string messageVersion, string machineId, string customerCode, MessageState state, string eventId, DateTime eventTimestampStart, DateTime timestampCurrent, MachineStatus? machineStatus, PartProgramOut partProgram, Dictionary<string, double> counters, OperatorLoggedInData operatorLoggedin, double timeSinceLastSync, bool locked, bool programInProgres, bool inchActive, bool lorrerixReloadNeeded)
        {
            MessageType = messageType;
            MessageVersion = messageVersion;
            MachineId = machineId;
            CustomerCode = customerCode;
            State = state;
            EventId = eventId;
            EventTimestampStart = eventTimestampStart;
            TimestampCurrent = timestampCurrent;
            MachineStatus = machineStatus;
            PartProgram = partProgram;
            // Counters is kept by reference, so the caller's dictionary stays shared until Split
            // or ForSending copies it.
            Counters = counters;
            Operator = operatorLoggedin;
            TimeSinceLastSync = timeSinceLastSync;
            Locked = locked;
            ProgramInProgrees = programInProgres;
            InchActive = inchActive;
            LorrerixReloadNeeded = lorrerixReloadNeeded;
        }
    }
}
