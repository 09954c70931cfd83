/*
 * Pairs a server-side module with the Windows Installer application found for it; the second
 * constructor looks that up through Core, giving null when nothing is installed.
 */
using Fenvovan.LORRERIX.Updater.UpdaterClient;

namespace Fenvovan.LORRERIX.Updater
{
    public struct AppInfo 
    {
        public readonly SwModule Module;
        public readonly NativeMethods.MsiApplication Application;

        public AppInfo(SwModule module, NativeMethods.MsiApplication application)
        {
            this.Module = module;
            this.Application = application;
        }

        public AppInfo(Core core, SwModule module)
        {
            this.Module = module;
            this.Application = core.MsiGetCurrentVersion(module.Module.Uuid, module);
        }
    }
}
