using Fenvovan.LORRERIX.Mic.Services;
using System;

namespace Fenvovan.LORRERIX.Mic.Processors
{
    /// <summary>
    /// Time spent in one machine state.
    /// </summary>
    public class StateOut
    {
        public readonly MonitoringStatus Status;
        public readonly TimeSpan Duration;

        public StateOut(MonitoringStatus status, TimeSpan duration)
        {
            Status = status;
            Duration = duration;
        }
    }
}
