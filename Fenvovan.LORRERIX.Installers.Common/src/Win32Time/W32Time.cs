/*
 * Captures the Windows Time service configuration: NTP server settings, the NTP client's special
 * poll interval, the service start type and its current status. It can be built from w32tm
 * /dumpreg output, with each subkey dump parsed by W32TimeParameters.Parse or
 * W32TimeNtpClient.Parse, or from the registry through ServiceHelper. The constructor reads the
 * live service status itself, so two instances built at different moments may differ even from the
 * same inputs.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using Fenvovan.LORRERIX.Installers.Common.Helpers;

namespace Fenvovan.LORRERIX.Installers.Common.Win32Time
{
    public class W32Time
    {
        public readonly W32TimeParameters Parameters;
        public readonly W32TimeNtpClient NtpClient;
        public readonly ServiceStartupType StartType;
        public readonly ServiceControllerStatus Status;

        public W32Time(W32TimeParameters parameters, W32TimeNtpClient ntpClient,
            ServiceStartupType startType = ServiceStartupType.Unknown)
        {
            Parameters = parameters;
            NtpClient = ntpClient;
            StartType = startType;

            // A missing W32Time service is reported as Stopped rather than failing.
            var serviceController = ServiceHelper.GetService("W32Time");
            if (serviceController == null)
            {
                Status = ServiceControllerStatus.Stopped;
            }
            else
            {
                Status = serviceController.Status;
            }
        }

        /// <summary>
        /// StartType is left at Unknown on this path; only FromRegistry reads it.
        /// </summary>
        public static W32Time CreateFromW32Command()
        {
            var parameters = GetCmdProcessOutput("w32tm", "/dumpreg /subkey:Parameters");
            var ntpClient = GetCmdProcessOutput("w32tm", @"/dumpreg /subkey:TimeProviders\NtpClient");
            return new W32Time(W32TimeParameters.Parse(parameters), W32TimeNtpClient.Parse(ntpClient));
        }

        /// <summary>
        /// Runs the program without a window, echoes stdout and stderr to the console and returns
        /// stdout. Any non-whitespace text on stderr throws an Exception with that text, even when
        /// output was produced; the exit code is not checked.
        /// </summary>
        private static string GetCmdProcessOutput(string filename, string arguments)
        {
            using (var proc = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = filename,
                    Arguments = arguments,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                }
            })
            {
                proc.Start();

                var output = proc.StandardOutput.ReadToEnd();
                Console.WriteLine(output);
                var error = proc.StandardError.ReadToEnd();
                Console.WriteLine(error);
                proc.WaitForExit();

                if (!String.IsNullOrWhiteSpace(error))
                {
                    throw new Exception(error);
                }


                return output;
            }
        }

        public static W32Time FromRegistry()
        {
            var startType = ServiceHelper.GetStartUpType("W32Time");
            var ntp = ServiceHelper.GetW32TimeNtpClient();
            return new W32Time(ServiceHelper.GetW32TimeParameters(), ntp, startType);
        }
    }

    public class W32TimeNtpClient
    {
        public const string Subkey = @"TimeProviders\NtpClient";

        public readonly int SpecialPollInterval;

        public W32TimeNtpClient(int specialPollInterval)
        {
            SpecialPollInterval = specialPollInterval;
        }

        /// <summary>
        /// Drops the first two non-empty lines, splits the rest on spaces and takes the third field
        /// of the single line whose first field is SpecialPollInterval; a line "SpecialPollInterval
        /// REG_DWORD 3600" gives 3600. Splitting on '\r' and '\n' separately with empty entries
        /// removed keeps CRLF line ends from producing blank lines. Single throws if the name is
        /// absent or appears twice, and Convert.ToInt32 throws for non-decimal text.
        /// </summary>
        public static W32TimeNtpClient Parse(string w32TmOutput)
        {
            var allLinesAndSegments = w32TmOutput.Split(Environment.NewLine.ToCharArray(),
                StringSplitOptions.RemoveEmptyEntries).Skip(2).ToList();
            var splitOnSpaces =
                allLinesAndSegments.Select(x => { return x.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries); }).
                    ToList();
            var specialPollInterval = splitOnSpaces.Single(x => x[0] == "SpecialPollInterval");
            return new W32TimeNtpClient(Convert.ToInt32(specialPollInterval[2]));
        }
    }
}
