/*
 * Dispatches on args[0], and each case's when guard requires the arguments its example reads, so a
 * missing argument falls through to the usage text and exit code 1. Examples that check their own
 * arguments receive the array and return their own exit code; the others return 0.
 */
using System;
using System.Linq;

namespace Examples
{
    /// <summary>
    /// One short example per library, chosen by the first argument.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment for the controls example.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "controls":
                    DesignControlsExample.Run();
                    return 0;
                case "eventdb" when args.Length > 1:
                    EventDatabaseExample.Run(args[1]);
                    return 0;
                case "mic" when args.Length > 1:
                    MicExample.Run(args[1]);
                    return 0;
                case "rabbit" when args.Length > 1:
                    RabbitExample.Run(args[1]);
                    return 0;
                case "installers" when args.Length > 1:
                    return InstallersExample.Run(args);
                case "openssl" when args.Length > 3:
                    return OpenSslExample.Run(args);
                case "acquiring":
                    DataAcquiringExample.Run();
                    return 0;
                case "dataacquiring":
                    // Skip(1) drops "dataacquiring", so the tools example sees its own arguments
                    // from index 0, e.g. ntp and the server name.
                    return DataAcquiringToolsExample.Run(args.Skip(1).ToArray());
                default:
                    Console.Error.WriteLine("usage: Examples controls | acquiring | dataacquiring ... | eventdb <file> | mic <file> | rabbit <host> | installers <check> ... | openssl get|cn <url> <root.cer> [<certificate host>]");
                    return 1;
            }
        }
    }
}
