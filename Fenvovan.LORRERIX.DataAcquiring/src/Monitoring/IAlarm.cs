namespace Fenvovan.LORRERIX.DataAcquiring.Monitoring
{
    /// <summary>
    /// A condition the PLC loop checks every step; a fatal alarm stops the loop.
    /// </summary>
    public interface IAlarm
    {
        bool IsFatal { get; }

        bool IsAlarm();
    }

    /// <summary>
    /// An alarm raised from outside, e.g. by the HMI.
    /// </summary>
    public interface IRemoteAlarm : IAlarm
    {
        void Set();
    }
}
