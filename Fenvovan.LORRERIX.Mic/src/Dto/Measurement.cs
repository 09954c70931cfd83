/*
 * A measurement message holding identity, timing, an int array version, free-form data, a list of
 * Error records, a MachineConfiguration and a reload flag, all as plain settable properties.
 */
using System;
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.Mic.Dto
{
    public class Measurement
    {
        public string ComputerName { get; set; }
        public Dictionary<string, object> Data { get; set; }
        public double Duration { get; set; }
        public List<Error> Errors { get; set; }
        public string MachineId { get; set; }
        public int MessageId { get; set; }
        public string Splitter { get; set; }
        public DateTime Timestamp { get; set; }
        public int[] Version { get; set; }
        public MachineConfiguration MachineConfiguration { get; set; }
        public bool ReloadNeeded { get; set; }
    }

    /// <summary>
    /// Uses public fields rather than properties, pairing a data dictionary with an IsFake flag.
    /// </summary>
    public class DrillGu
    {
        public bool IsFake;
        public Dictionary<string, object> Data;
    }
}
