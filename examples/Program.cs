using System;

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
                default:
                    Console.Error.WriteLine("usage: Examples controls|acquiring");
                    return 1;
            }
        }
    }
}
