/*
 * Reads this process's I/O counters through GetProcessIoCounters, using the handle taken once at
 * construction. Each Next call returns a fresh snapshot.
 */
using System.Diagnostics;
using Fenvovan.LORRERIX.DataAcquiring.WinApi;
using System;

namespace Fenvovan.LORRERIX.DataAcquiring.Config
{
    public class ProcessIoCounters
    {
        private readonly IntPtr processHandle;
        
        public ProcessIoCounters()
        {
            processHandle = Process.GetCurrentProcess().Handle;
        }
        public CountersNativeMethods.IO_COUNTERS Next()
        {
            CountersNativeMethods.IO_COUNTERS io;
            CountersNativeMethods.GetProcessIoCounters(processHandle, out io);

            return io;
        }
    }
}
