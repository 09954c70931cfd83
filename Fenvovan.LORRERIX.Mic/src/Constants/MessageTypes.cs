/*
 * Message type names as lowercase snake_case string constants, with no logic.
 */
namespace Fenvovan.LORRERIX.Mic.Constants
{
    public static class MessageTypes
    {
        public const string CuttingJob = "cutting_job";
        public const string MachineUtilization = "machine_utilization";
    }
}
