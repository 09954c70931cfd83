namespace Fenvovan.LORRERIX.DataAcquiring.Ntp
{
    using System;

    public interface ITimeServer
    {
        string ServerUrl { get; }

        DateTime GetUtcTime();
    }

    /// <summary>
    /// The role of the queried time server: a public one, or the MXS of the machine.
    /// </summary>
    public enum TimeServerType
    {
        GLOBAL,
        MXS
    }
}
