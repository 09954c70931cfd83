// Command-line tool of the PLC stand-in behind the TwinCAT.Ads replacement (stands in for changing values in a
// running TwinCAT PLC): sets or reads a symbol of the PLC that TWINCAT_ADS_STANDIN names for an AMS NetId and port.
using System;

namespace TwinCAT.Ads.StandIn
{
    public static class Program
    {
        private const string Usage =
            "usage: PlcStandIn <AmsNetId>:<port> get <symbol>\n" +
            "       PlcStandIn <AmsNetId>:<port> set <symbol> <value>\n" +
            "The PLC is the one that " + StandInPlc.Setting + " (\"AmsNetId:port=project.tpy;...\") names for the NetId and port.";

        public static int Main(string[] args)
        {
            var colon = args.Length > 0 ? args[0].LastIndexOf(':') : -1;
            if (colon <= 0 || !int.TryParse(args[0].Substring(colon + 1), out var port)
                || !((args.Length == 3 && args[1] == "get") || (args.Length == 4 && args[1] == "set")))
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            try
            {
                var plc = StandInPlc.Find(args[0].Substring(0, colon), port);
                if (args[1] == "set")
                {
                    plc.Set(args[2], args[3]);
                }
                foreach (var value in plc.Get(args[2]))
                {
                    Console.WriteLine("{0} = {1}", value.Key, value.Value);
                }
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }
    }
}
