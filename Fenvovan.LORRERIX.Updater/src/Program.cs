using Fenvovan.LORRERIX.Updater.Config;
using System;

namespace Fenvovan.LORRERIX.Updater
{
    public static class Program
    {
        /// <summary>
        /// One pass of the updater for this machine: the configs, then the software. Settings and the machine's
        /// commission number come from the Config folder of the working directory.
        /// </summary>
        public static void Main()
        {
            var settings = RestSettings.Deserialize("Config/RestSettings.xml");
            var machineId = Commission.FromXml("Config/Commission.xml").CommisionNumber;
            var client = new UpdaterClient.Client(settings.Host, machineId, null);
            var core = new Core(client, new Guid(settings.UpdaterUpgradeCode), false, settings.UpdateBinaries ?? true);

            core.UpdateAllConfig();
            core.UpdateAllSoftware();
        }
    }
}
