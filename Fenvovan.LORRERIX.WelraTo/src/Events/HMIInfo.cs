/*
 * Reports whether any running process with the given name started at or before a given time.
 */
namespace Fenvovan.LORRERIX.WelraTo.Events
{
    using System;
    using System.Diagnostics;

    public class HMIInfo
    {
        public bool RestartNeeded(DateTime lastConfigChange)
        {
            foreach (Process p in Process.GetProcessesByName("BIN2F32.dll"))
            {
                if (p.StartTime <= lastConfigChange)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
