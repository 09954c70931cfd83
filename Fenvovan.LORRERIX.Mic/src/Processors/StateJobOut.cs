using Fenvovan.LORRERIX.Mic.Services;

namespace Fenvovan.LORRERIX.Mic.Processors
{
    /// <summary>
    /// One entry of the States list sent with jobs and utilization: a machine state and its time in
    /// seconds.
    /// </summary>
    public class StateJobOut
    {
        public MonitoringStatus Status;
        public double Duration;

        public static StateJobOut FromStateOut(StateOut stateOut)
        {
            return new StateJobOut
            {
                Status = stateOut.Status,
                Duration = stateOut.Duration.TotalSeconds
            };
        }
    }
}
