/*
 * Wraps read bytes; the constructor stores the given array reference without copying it.
 */
namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    public class MachineState
    {
        public byte[] ReadedData;
        
        public MachineState(byte[] readedData)
        {
            ReadedData = readedData;
        }
    }
}
