using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using Fenvovan.LORRERIX.DataAcquiring.Json;

namespace Fenvovan.LORRERIX.DataAcquiring
{
    /// <summary>
    /// Takes every sample of the PLC loop.
    /// </summary>
    public interface ICallback
    {
        /// <summary>
        /// The processes mounted on the machine, as a JSON array.
        /// </summary>
        JsonPart MachineAssemblyInfoJson { get; }

        void LoopCallback(AdsConnectorCallbackAttributeType sample);
    }
}
