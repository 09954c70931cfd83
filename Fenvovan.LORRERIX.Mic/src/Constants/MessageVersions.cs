/*
 * Message version strings in dotted three-part form, grouped by message kind; several kinds share
 * a value, such as Monitoring and Utilization at "3.2.0", so a version alone does not identify a
 * kind.
 */
namespace Fenvovan.LORRERIX.Mic.Constants
{
    public static class MessageVersions
    {
        public const string Monitoring = "3.2.0";
        public const string Utilization = "3.2.0";

        /// <summary>
        /// Job messages have two versions defined side by side, JobLegacy and JobLatest.
        /// </summary>
        public const string JobLegacy = "1.0.0";
        public const string JobLatest = "3.5.0";

        public const string Errors = "1.2.1";
        public const string Maintenance = "1.0.0";

        public const string EventIdleReason = "2.0.0";
        public const string EventOperatorLogin = "1.1.1";
        public const string EventPartProgram = "1.1.1";

        public const string ConsumablesReset = "1.0.0";

        public const string MachineMonitoring = "1.1.0";
    }
}
