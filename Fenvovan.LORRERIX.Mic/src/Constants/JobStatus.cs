/*
 * Job status codes as string constants; being const, each value is copied into any assembly that
 * reads it at compile time.
 */
namespace Fenvovan.LORRERIX.Mic.Constants
{
    public static class JobStatus
    {
        public const string JobStatusInProgress = "IN_PROGRESS";
        public const string JobStatusCompleted = "COMPLETED";
        public const string JobStatusFailed = "FAILED";
        public const string JobStatusUnknown = "UNKNOWN";
    }
}
