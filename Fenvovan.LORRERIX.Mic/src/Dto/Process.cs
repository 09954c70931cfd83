/*
 * Process kinds numbered from 1 to 10, so default(Process), which is 0, has no named member.
 */
namespace Fenvovan.LORRERIX.Mic.Dto
{
    public enum Process
    {
        OXY = 1,
        PLASMA = 2,
        POWDER = 3,
        PUNCH = 4,
        AIRSCRIBE = 5,
        PLASMA_MARKER = 6,
        INKJET = 7,
        OMNISCRIBE = 8,
        DRILL = 9,
        LASER = 10
    }
}
