/*
 * A plain message envelope with a type name, a version as a short array, machine and computer
 * identity, a timestamp, a free-form data dictionary and an untyped assembly info list, with no
 * logic.
 */
using Fenvovan.LORRERIX.Mic.Constants;
using System;
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.Mic.Dto
{
    public class MachineMonitoring
    {
        public string MessageType { get; set; }
        public short[] Version { get; set; }
        public string MachineId { get; set; }
        public string ComputerName { get; set; }
        public DateTime Timestamp { get; set; }
        public Dictionary<string, object> Data { get; set; }
        public List<object> MachineAssemblyInfo { get; set; }
    }
}
