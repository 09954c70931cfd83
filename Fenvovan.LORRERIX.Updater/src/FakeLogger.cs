/*
 * Logger that discards every message; Core picks it when LogEnabled is false.
 */
using Fenvovan.LORRERIX.Updater.Unpacker;
using Fenvovan.LORRERIX.Updater.UpdaterClient;

namespace Fenvovan.LORRERIX.Updater
{
    public class FakeLogger : ILogger
    {
        public void Log(string content)
        {
          
        }
    }
}
