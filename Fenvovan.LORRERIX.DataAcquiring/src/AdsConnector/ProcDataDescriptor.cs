/*
 * Holds the PLC symbol names for the process data and the drill type, both fixed when the object
 * is built.
 */
namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    public class ProcDataDescriptor
    {
        public readonly string ProcDataSymbol;
        public readonly string DrillTypeSymbol;
        public ProcDataDescriptor(string procDataSymbol, string drillTypeSymbol)
        {
            ProcDataSymbol = procDataSymbol;
            DrillTypeSymbol = drillTypeSymbol;
        }
    }
}
