using Fenvovan.LORRERIX.Updater.UpdaterClient;
using System;

namespace Fenvovan.LORRERIX.Updater
{
    /// <summary>
    /// A refused or failed update of one module. The message holds the details, or the code's name when there
    /// are none.
    /// </summary>
    public class UpdaterException : Exception
    {
        public readonly ErrorCode Code;
        public readonly SwModule Module;

        public UpdaterException(ErrorCode code, SwModule module, string details = null) : base(details ?? code.ToString())
        {
            this.Code = code;
            this.Module = module;
        }
    }
}
