/*
 * Declares the cdecl entry points TlsClient uses. A context is created once, each exchange runs
 * with a verify callback and returns native memory, each response is freed, and the context is
 * destroyed at the end.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Fenvovan.LORRERIX.OpenSslWrapper
{
    /// <summary>
    /// The native part, Fenvovan.LORRERIX.Installers.OpenSslWebClient (OpenSslWebClient.c beside src).
    /// </summary>
    internal static class NativeMethods
    {
        private const string Library = "Fenvovan.LORRERIX.Installers.OpenSslWebClient.dll";

        /// <summary>
        /// The native side calls this function pointer for each certificate check and passes a
        /// store handle, which OpenSslWebClientSubject reads.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate int VerifyCallback(int preverifyOk, int depth, int error, IntPtr store);

        /// <summary>
        /// TlsClient treats IntPtr.Zero as failure and then reads the text left in error.
        /// </summary>
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr OpenSslWebClientCreate(byte[] rootCa, int rootCaLength, string rootCaPath, StringBuilder error, int errorSize);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void OpenSslWebClientDestroy(IntPtr context);

        /// <summary>
        /// TlsClient treats 0 as failure; otherwise response points to responseLength bytes, which
        /// go back through OpenSslWebClientFree, and bodyOffset marks where the body starts.
        /// </summary>
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int OpenSslWebClientExchange(IntPtr context, string host, string port, string certHostname,
            VerifyCallback callback, byte[] request, int requestLength,
            out IntPtr response, out int responseLength, out int status, out int bodyOffset, StringBuilder error, int errorSize);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void OpenSslWebClientFree(IntPtr response);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void OpenSslWebClientSubject(IntPtr store, StringBuilder buffer, int size);
    }
}
