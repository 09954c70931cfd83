/*
 * Carries a machine's drill types as raw ints, in the form IsUsedInUs accepts.
 */
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.Mic.Dto
{
    public class MachineConfiguration
    {
        public List<int> DrillType { get; set; }
    }
}
