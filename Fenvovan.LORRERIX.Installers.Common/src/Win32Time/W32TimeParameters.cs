/*
 * Holds the NTP server name and its poll flags as read from the Parameters subkey of w32tm
 * /dumpreg output.
 */
using System;
using System.Linq;
using Fenvovan.LORRERIX.Installers.Common.Helpers;

namespace Fenvovan.LORRERIX.Installers.Common.Win32Time
{
    public class W32TimeParameters
    {
        public const string Subkey = "Parameters";

        public readonly string NtpServerUrl;
        public readonly W32TimePollConfig NtpServerConfig;

        public W32TimeParameters(string ntpServerUrl, W32TimePollConfig ntpServerConfig)
        {
            NtpServerUrl = ntpServerUrl;
            NtpServerConfig = ntpServerConfig;
        }

        /// <summary>
        /// Finds the single NtpServer line after the first two non-empty lines and splits its third
        /// field at the comma. For example, "NtpServer REG_SZ time.example,0x9" gives NtpServerUrl
        /// "time.example" and flags 9, since Convert.ToInt32 with base 16 accepts the 0x prefix. A
        /// value without a comma throws IndexOutOfRangeException.
        /// </summary>
        public static W32TimeParameters Parse(string w32TmOutput)
        {
            var allLinesAndSegments = w32TmOutput.Split(Environment.NewLine.ToCharArray(),
                StringSplitOptions.RemoveEmptyEntries).Skip(2).ToList();
            var splitOnSpaces =
                allLinesAndSegments.Select(x => { return x.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries); }).
                    ToList();
            var ntpServer = splitOnSpaces.Single(x => x[0] == "NtpServer")[2]
                .Split(new[] {','});
            string ntpServerUrl = ntpServer[0];
            var ntpServerConfig = (W32TimePollConfig) Convert.ToInt32(ntpServer[1], 16);
            return new W32TimeParameters(ntpServerUrl, ntpServerConfig);
        }
    }
}
