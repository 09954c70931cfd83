using System;

namespace Fenvovan.LORRERIX.DataAcquiring.Config
{
    /// <summary>
    /// Processor time used since the previous call.
    /// </summary>
    public interface IProcessorTimeDiff
    {
        TimeSpan NextValue();
    }
}
