/*
 * Holds the part program's file name, part name and instance id for monitoring output; the values
 * are fixed at construction.
 */
namespace Fenvovan.LORRERIX.Mic.Services
{
    public class PartProgramOut
    {
        public readonly string Filename;
        public readonly string PartName;
        public readonly string ProgramInstanceId;

        public PartProgramOut(string filename, string partName, string programInstanceId)
        {
            Filename = filename;
            PartName = partName;
            ProgramInstanceId = programInstanceId;
        }
    }
}
