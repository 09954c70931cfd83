namespace Fenvovan.LORRERIX.DataAcquiring
{
    /// <summary>
    /// Capability version of a counter set, compared part by part by VersionComparer.
    /// </summary>
    public interface IVersion
    {
        short[] Version { get; }
    }
}
