namespace Fenvovan.LORRERIX.DataAcquiring
{
    /// <summary>
    /// How serious a failed check of a monitor is.
    /// </summary>
    public enum Severity
    {
        INFO,
        ERROR
    }

    /// <summary>
    /// Runs a set of checks and reports each result.
    /// </summary>
    public interface IMonitor
    {
        string Name { get; }
        Severity Severity { get; }
        string SevirityMessage { get; }

        /// <summary>
        /// Runs the checks in order and stops at the first that fails; true when all passed.
        /// </summary>
        bool Run();
    }
}
