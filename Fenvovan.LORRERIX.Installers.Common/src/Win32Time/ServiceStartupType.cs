namespace Fenvovan.LORRERIX.Installers.Common.Win32Time
{
    /// <summary>
    /// The Start value of a service in the registry; Unknown where it was not read.
    /// </summary>
    public enum ServiceStartupType
    {
        Unknown = -1,
        Boot = 0,
        System = 1,
        Automatic = 2,
        Manual = 3,
        Disabled = 4
    }
}
