using System;

namespace Fenvovan.LORRERIX.Installers.Common.Win32Time
{
    /// <summary>
    /// The flags after the comma of a W32Time NtpServer entry ("host,0x9").
    /// </summary>
    [Flags]
    public enum W32TimePollConfig
    {
        SpecialInterval = 0x1,
        UseAsFallbackOnly = 0x2,
        SymmetricActive = 0x4,
        Client = 0x8
    }
}
