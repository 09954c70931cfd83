/*
 * Operating modes with explicit values; numbering jumps from 6 to 9, so a cast of 7 or 8 gives an
 * unnamed value.
 */
namespace Fenvovan.LORRERIX.Mic.Dto
{
    public enum OpMode
    {
        Manual = 0,
        MDI = 1,
        Auto = 2,
        HomeAxes = 3,
        Rip = 4,
        DryRun = 5,
        Simulation = 6,
        Locked = 9
    }
}
