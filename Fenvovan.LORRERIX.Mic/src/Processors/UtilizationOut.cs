using Fenvovan.LORRERIX.Mic.Constants;
using Fenvovan.LORRERIX.Mic.DtoOut;
using System;
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.Mic.Processors
{
    /// <summary>
    /// Utilization of one time slot: the time per machine state and the counters summed over the
    /// slot.
    /// </summary>
    public class UtilizationOut
    {
        public string MessageType => MessageTypes.MachineUtilization;

        public string MessageVersion => MessageVersions.Utilization;

        public string MachineId;
        public DateTime TimestampStart;
        public DateTime TimestampEnd;
        public List<StateJobOut> States;
        public Dictionary<string, double> Counters;
        public OperatorLoggedInData Operator;
    }
}
