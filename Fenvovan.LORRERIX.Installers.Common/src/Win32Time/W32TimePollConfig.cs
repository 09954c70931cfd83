using System;

namespace Fenvovan.LORRERIX.Installers.Common.Win32Time
{
    /// <summary>
    /// The flags after the comma of a W32Time NtpServer entry ("host,0x9").
    /// </summary>
    [Flags]
    public enum W32TimePollConfig
    {
        /// <summary>
        /// Poll the server every SpecialPollInterval seconds.
        /// </summary>
        SpecialInterval = 0x1
    }
}
