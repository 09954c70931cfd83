using System;
using System.Linq;

namespace Examples
{
    /// <summary>
    /// One short example per library, chosen by the first argument.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "controls":
                    DesignControlsExample.Run();
                    return 0;
                case "acquiring":
                    DataAcquiringExample.Run();
                    return 0;
                case "dataacquiring":
                    return DataAcquiringToolsExample.Run(args.Skip(1).ToArray());
                default:
                    Console.Error.WriteLine("usage: Examples controls|acquiring|dataacquiring");
                    return 1;
            }
        }
    }
}
