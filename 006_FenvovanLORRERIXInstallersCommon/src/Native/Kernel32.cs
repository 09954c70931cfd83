using System;
using System.Runtime.InteropServices;

namespace Fenvovan.LORRERIX.Installers.Common.Native
{
    public static class Kernel32
    {
        [DllImport("kernel32", SetLastError = true)]
        public static extern IntPtr LoadLibrary(string lpFileName);
    }
}
