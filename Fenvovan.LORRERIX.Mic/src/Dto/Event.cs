/*
 * Defines an event record with a typed kind, the machine id, a creation time and two free-form
 * dictionaries, together with the list of event kinds.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System;

namespace Fenvovan.LORRERIX.Mic.Dto
{
    public class Event
    {
        /// <summary>
        /// Newtonsoft writes this value as its member name, for example "OperatorLoggedIn", rather
        /// than its number 1.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public EventType EventType { get; set; }
        public string MachineId { get; set; }
        public DateTime CreationDate { get; set; }
        public Dictionary<string, object> Data { get; set; }
        public Dictionary<string, object> Extended { get; set; }
    }

    /// <summary>
    /// Members have implicit values from 0 (IdleTimeCaptured) to 6 (Log).
    /// </summary>
    public enum EventType
    {
        IdleTimeCaptured,
        OperatorLoggedIn,
        PartProgramLoaded,
        ConsumablesReset,
        MaintenanceManagerCalculation,
        HmiStarted,
        Log,
    }
}
