using System;
using Fenvovan.LORRERIX.Installers.Common;
using Fenvovan.LORRERIX.Installers.Common.Helpers;
using Fenvovan.LORRERIX.Installers.Common.RestClient;
using Fenvovan.LORRERIX.Installers.Common.Win32Time;
using Fenvovan.LORRERIX.Installers.FenvovanCustomActions.NTP;

namespace Examples
{
    /// <summary>
    /// Runs one of the installers' checks and prints its result: a DialogHelper as "code level: short message", then
    /// the detail and help texts.
    /// </summary>
    public static class InstallersExample
    {
        public static int Run(string[] args)
        {
            switch (args[1])
            {
                case "ntp" when args.Length > 2:
                case "ntp-fix" when args.Length > 2:
                    // The W32Time settings come from Mono's registry, or with "w32tm" from `w32tm /dumpreg` (the
                    // stand-in on PATH); ntp-fix first writes the settings the checks want, then checks.
                    var tester = new NtpSettingsTester();
                    if (args[1] == "ntp-fix")
                    {
                        tester.FixNtpSettings(W32Time.FromRegistry(), args[2]);
                    }
                    var w32Time = args.Length > 3 && args[3] == "w32tm" ? W32Time.CreateFromW32Command() : W32Time.FromRegistry();
                    tester.ValidateNtpSettings(w32Time, args[2]).ForEach(Print);
                    Print(tester.ValidateNtpIsRunning(w32Time));
                    Print(tester.ValidateNtp(w32Time, args[2]));
                    return 0;
                case "eventdb":
                    // Opens C:\Fenvovan\Bde\Events.sdf: on Linux a file of that name in the working directory.
                    Print(EventDatabaseHelper.EventDatabaseTest());
                    return 0;
                case "rabbitmq" when args.Length > 4:
                    Print(RabbitMqHelper.TestWhole(args[2], args[3], args[4]));
                    return 0;
                case "provision" when args.Length > 2:
                    // The provisioning hosts are reached through the proxy setting (http_proxy), see README.
                    var result = HostAndToken.Authenticate(args[2]);
                    Console.WriteLine("{0}: {1} certificate bytes, data endpoint {2}", result.Item1, result.Item2?.Length ?? 0, result.Item3);
                    return result.Item1 == ConnectivityStatus.Ok ? 0 : 1;
                case "updater-cn" when args.Length > 2:
                    Console.WriteLine(HttpHelpers.GetCnFromRequest(args[2], null));
                    return 0;
                default:
                    Console.Error.WriteLine("usage: Examples installers ntp|ntp-fix <mxs host> [w32tm] | eventdb | rabbitmq <host> <user> <password> | provision <token> | updater-cn <https://host:port>");
                    return 1;
            }
        }

        static void Print(DialogHelper result)
        {
            if (result == null)
            {
                Console.WriteLine("(nothing to report)");
                return;
            }
            Console.WriteLine("{0} {1}: {2}", result.ErrorCode, result.ErrorLevel, result.ShortMessage);
            foreach (var text in new[] { result.DetailMessage, result.HelpMessage })
            {
                if (!string.IsNullOrEmpty(text))
                {
                    Console.WriteLine(text);
                }
            }
        }
    }
}
