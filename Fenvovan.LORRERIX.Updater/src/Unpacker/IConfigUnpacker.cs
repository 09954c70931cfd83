/*
 * Contract for a handler that applies one type of downloaded machine configuration and identifies
 * which type it handles.
 */
using Fenvovan.LORRERIX.Updater.UpdaterClient;

namespace Fenvovan.LORRERIX.Updater.Unpacker
{
    public interface IConfigUnpacker
    {
        bool Unpack(ConfigVersion configVersion, Client client);
        string GetUniqueIdentifier();
    }
}
