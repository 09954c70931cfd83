using System;

namespace Fenvovan.LORRERIX.DataAcquiring
{
    /// <summary>
    /// Identifies the machine by the name of its computer.
    /// </summary>
    public class MachineInfo : IMachineInfo
    {
        public string MachineId { get; }
        public string ComputerName { get; }

        public MachineInfo()
        {
            ComputerName = Environment.MachineName;
            MachineId = ComputerName;
        }
    }
}
