/*
 * Resolves the machine identity: ComputerName comes from MachineInfo, while MachineId prefers the
 * CommisionNumber read by Commission.FromXmlMic.
 */
namespace Fenvovan.LORRERIX.DataAcquiring
{
    public class MachineInfoMic : IMachineInfo
    {
        public string MachineId { get; }
        public string ComputerName { get; }

        public MachineInfoMic()
        {
            var info = new MachineInfo();
            ComputerName = info.ComputerName;

            // A null number falls back to the computer name; any exception falls back to
            // MachineInfo's own MachineId.
            try
            {
                var comm = Commission.FromXmlMic();
                MachineId = comm.CommisionNumber ?? info.ComputerName;
            }
            catch { MachineId = info.MachineId; }
        }
    }
}
