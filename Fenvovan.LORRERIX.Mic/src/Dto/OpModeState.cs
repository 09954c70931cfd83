/*
 * Operating mode states, 0 to 2; Auto here is a separate type from OpMode.Auto, though both equal
 * 2.
 */
namespace Fenvovan.LORRERIX.Mic.Dto
{
    public enum OpModeState
    {
        Init = 0,
        Stopped = 1,
        Auto = 2
    }
}
