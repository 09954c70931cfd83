using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Fenvovan.LORRERIX.HmiIntegration {
    /// <summary>
    /// Finds the process that started this one, through ntdll's NtQueryInformationProcess.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ParentProcessUtilities {
        // PROCESS_BASIC_INFORMATION
        internal IntPtr Reserved1;
        internal IntPtr PebBaseAddress;
        internal IntPtr Reserved2_0;
        internal IntPtr Reserved2_1;
        internal IntPtr UniqueProcessId;
        internal IntPtr InheritedFromUniqueProcessId;

        const int ProcessBasicInformation = 0;

        [DllImport("ntdll.dll")]
        static extern int NtQueryInformationProcess(IntPtr processHandle, int processInformationClass,
            ref ParentProcessUtilities processInformation, int processInformationLength, out int returnLength);

        /// <summary>
        /// The parent of the current process, or null when it has none or it has ended.
        /// </summary>
        public static Process GetParentProcess() {
            var info = new ParentProcessUtilities();
            int returnLength;
            var status = NtQueryInformationProcess(Process.GetCurrentProcess().Handle, ProcessBasicInformation,
                ref info, Marshal.SizeOf(info), out returnLength);
            if (status != 0) {
                return null;
            }
            try {
                return Process.GetProcessById(info.InheritedFromUniqueProcessId.ToInt32());
            } catch (ArgumentException) {
                return null;
            }
        }
    }
}
