/*
 * Samples cumulative CPU time counters and returns how much each has grown since the previous
 * sample. Each class keeps the last cumulative reading in lastValue, which starts at zero. As a
 * result, the first NextValue call returns the whole total so far, and later calls return only the
 * increase. The four sources are the current process's total processor time, its user-mode time,
 * system-wide user time, and the process cycle count.
 */
using System;
using Fenvovan.LORRERIX.DataAcquiring.WinApi;

namespace Fenvovan.LORRERIX.DataAcquiring.Config
{
    public class ProcessorTimeDiff : IProcessorTimeDiff
    {
        private readonly System.Diagnostics.Process process;
        private TimeSpan lastValue;

        public ProcessorTimeDiff()
        {
            this.process = System.Diagnostics.Process.GetCurrentProcess();
            this.lastValue = new TimeSpan(0);
        }

        public TimeSpan NextValue()
        {
            var newValue = process.TotalProcessorTime;
            var value = newValue - lastValue;
            lastValue = newValue;
            return value;
        }
    }

    public class ProcessUserTimeDiff : IProcessorTimeDiff
    {
        private readonly System.Diagnostics.Process process;
        private TimeSpan lastValue;

        public ProcessUserTimeDiff()
        {
            this.process = System.Diagnostics.Process.GetCurrentProcess();
            this.lastValue = new TimeSpan(0);
        }

        public TimeSpan NextValue()
        {
            System.Runtime.InteropServices.ComTypes.FILETIME ignore;
            System.Runtime.InteropServices.ComTypes.FILETIME kernelTime;
            System.Runtime.InteropServices.ComTypes.FILETIME userTime;
            CountersNativeMethods.GetProcessTimes(
                this.process.Handle, out ignore, out ignore, out kernelTime, out userTime);
            // FILETIME splits a 64-bit count of 100-nanosecond units into two signed ints. Casting
            // each half to uint before combining keeps the low half from sign-extending over the
            // high half. The combined value maps one to one onto TimeSpan ticks.
            var newValue = TimeSpan.FromTicks((long)(uint)userTime.dwHighDateTime << 32 | (uint)userTime.dwLowDateTime);

            var v = newValue - lastValue;
            lastValue = newValue;
            
            return v;
        }
    }

    public class SystemUserTimeDiff : IProcessorTimeDiff
    {
        private readonly System.Diagnostics.Process process;
        private TimeSpan lastValue;

        public SystemUserTimeDiff()
        {
            this.process = System.Diagnostics.Process.GetCurrentProcess();
            this.lastValue = new TimeSpan(0);
        }

        public TimeSpan NextValue()
        {
            var p = process.Handle;

            System.Runtime.InteropServices.ComTypes.FILETIME idleTime, kernelTime, userTime;
            CountersNativeMethods.GetSystemTimes(out idleTime, out kernelTime, out userTime);
            // This value covers all processors and processes, not just this one; for example, two
            // cores each spending 1 s in user mode add 2 s.
            var newValue = TimeSpan.FromTicks((long)(uint)userTime.dwHighDateTime << 32 | (uint)userTime.dwLowDateTime);

            var v = newValue - lastValue;
            lastValue = newValue;
            return v;
        }
    }

    public class ProcessCycleTimeDiff : IProcessorTimeDiff
    {
        private readonly System.Diagnostics.Process process;
        private TimeSpan lastValue;

        public ProcessCycleTimeDiff()
        {
            this.process = System.Diagnostics.Process.GetCurrentProcess();
            this.lastValue = new TimeSpan(0);
        }

        public TimeSpan NextValue()
        {
            ulong cycleTime;
            CountersNativeMethods.QueryProcessCycleTime(process.Handle, out cycleTime);
            // The raw cycle count is used directly as ticks, so each cycle becomes one 100 ns tick
            // in the returned span.
            var newValue = TimeSpan.FromTicks((long)cycleTime);
            var v = newValue - lastValue;
            lastValue = newValue;
            return v;
        }
    }
}
