/*
 * Custom counter that returns the next value of its own ProcessCycleTimeDiff, ignoring the
 * counter, step and errors passed in.
 */
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using Fenvovan.LORRERIX.DataAcquiring.Config;

namespace Fenvovan.LORRERIX.DataAcquiring.Counters.CustomImplementation
{
    public class CpuTimeCpp : ICustomCounter
    {
        IProcessorTimeDiff diff = new ProcessCycleTimeDiff();

        public object GetNextValue(BaseCounter c, BdeCollectorStep step, Errors errors)
        {
            return diff.NextValue();
        }
    }
}
