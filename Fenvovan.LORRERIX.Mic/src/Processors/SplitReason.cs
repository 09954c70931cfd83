/*
 * Split reasons with implicit values; None is last (2), so the default value is Change (0).
 */
namespace Fenvovan.LORRERIX.Mic.Processors
{
    public enum SplitReason
    {
        Change,
        Gap,
        None
    }
}
