namespace Fenvovan.LORRERIX.DataAcquiring.Events
{
    /// <summary>
    /// Where the service takes the HMI events from.
    /// </summary>
    public enum EventClientSource
    {
        MicApi,
        FileSystemWatcher,
        DataCollectorJobs
    }
}
