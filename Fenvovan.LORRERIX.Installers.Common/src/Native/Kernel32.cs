using System;
using System.Runtime.InteropServices;

namespace Fenvovan.LORRERIX.Installers.Common.Native
{
    public static class Kernel32
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr LoadLibrary(string lpFileName);
    }
}
