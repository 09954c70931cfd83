/*
 * Takes its arguments already stripped of the leading "dataacquiring" and runs one of two jobs. It
 * maps the outcome to an exit code: 0 on success, 2 when the NTP query throws NtpException or any
 * diagnostic check fails, and 1 for arguments it does not recognise.
 */
using System;
using System.IO;
using Fenvovan.LORRERIX.DataAcquiring;
using Fenvovan.LORRERIX.DataAcquiring.Config;
using Fenvovan.LORRERIX.DataAcquiring.Ntp;

namespace Examples
{
    /// <summary>
    /// The library jobs of DataAcquiring beyond the counters: "ntp server" asks an NTP server for the time,
    /// "diagnostics" runs the ADS and raw data monitors on the PLC of Config/ProgramSettings.xml.
    /// </summary>
    public static class DataAcquiringToolsExample
    {
        public static int Run(string[] args)
        {
            if (args.Length == 2 && args[0] == "ntp")
            {
                var server = new NtpTimeServer(args[1]);
                try
                {
                    var time = server.GetUtcTime();
                    Console.WriteLine("{0}: {1:yyyy-MM-dd HH:mm:ss.fff} UTC, offset of this clock {2:0.000} s", server.ServerUrl, time, (time - DateTime.UtcNow).TotalSeconds);
                    return 0;
                }
                catch (NtpException ex)
                {
                    // Code is nullable, and "none" is printed when the exception carries no code.
                    Console.WriteLine("{0}: {1} (code {2})", server.ServerUrl, ex.Message, ex.Code ?? "none");
                    return 2;
                }
            }
            if (args.Length == 1 && args[0] == "diagnostics")
            {
                // The checks read ./Config/Counters, as beside the service.
                Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
                // This relative path is resolved against the working directory set just above.
                var settings = ProgramSettings.Deserialize("Config/ProgramSettings.xml");
                Action<ICheck> started = check => Console.WriteLine("{0} ...", check.Name);
                // A passed check prints OK and its success text; a failed one prints the monitor's
                // Severity and the error text.
                Action<IMonitor, ICheck, bool> done = (monitor, check, passed) =>
                    Console.WriteLine("  {0}: {1}", passed ? "OK" : monitor.Severity.ToString(), passed ? check.SuccedMessage : check.ErrorMessage);
                // Without end of line the text ends in a carriage return, so the next write
                // overwrites the same console line, as a progress line would.
                Action<string, bool> output = (text, endOfLine) => Console.Write(text + (endOfLine ? Environment.NewLine : "\r"));
                var passedAll = new AdsMonitor(settings, started, done, output, new ConsoleErrorLogger()).Run();
                // The non-short-circuit &= runs the raw data monitor even after the ADS monitor
                // failed, so both reports are always printed.
                passedAll &= new RawDataMonitor(settings, started, done, output, new ConsoleErrorLogger()).Run();
                return passedAll ? 0 : 2;
            }
            Console.Error.WriteLine("usage: Examples dataacquiring ntp <server> | dataacquiring diagnostics");
            return 1;
        }
    }
}
