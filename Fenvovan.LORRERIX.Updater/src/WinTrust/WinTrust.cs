using System;
using System.Runtime.InteropServices;

namespace Fenvovan.LORRERIX.Updater.WinTrust
{
    /// <summary>
    /// Results of WinVerifyTrust: 0, or the HRESULT that tells why the file is not trusted.
    /// </summary>
    public enum WinVerifyTrustResult : uint
    {
        Success = 0,
        /// <summary>CRYPT_E_FILE_ERROR: the file could not be read.</summary>
        FileError = 0x80092003,
        /// <summary>TRUST_E_BAD_DIGEST: the file changed after it was signed.</summary>
        BadDigest = 0x80096010,
        /// <summary>TRUST_E_NOSIGNATURE: the file carries no signature.</summary>
        NoSignature = 0x800B0100,
    }

    /// <summary>
    /// WINTRUST_FILE_INFO: the file to check.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal class WinTrustFileInfo
    {
        public uint StructSize = (uint)Marshal.SizeOf(typeof(WinTrustFileInfo));
        public string FilePath;
        public IntPtr FileHandle = IntPtr.Zero;
        public IntPtr KnownSubject = IntPtr.Zero;
    }

    /// <summary>
    /// WINTRUST_DATA: what to check and how. FileInfo points to an unmanaged WINTRUST_FILE_INFO.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal class WinTrustData
    {
        public uint StructSize = (uint)Marshal.SizeOf(typeof(WinTrustData));
        public IntPtr PolicyCallbackData = IntPtr.Zero;
        public IntPtr SIPClientData = IntPtr.Zero;
        public WinTrustDataUIChoice UIChoice = WinTrustDataUIChoice.None;
        public WinTrustDataRevocationChecks RevocationChecks = WinTrustDataRevocationChecks.None;
        public WinTrustDataChoice UnionChoice = WinTrustDataChoice.File;
        public IntPtr FileInfo;
        public WinTrustDataStateAction StateAction = WinTrustDataStateAction.Ignore;
        public IntPtr StateData = IntPtr.Zero;
        public string URLReference;
        public WinTrustDataProvFlags ProvFlags = WinTrustDataProvFlags.RevocationCheckNone;
        public WinTrustDataUIContext UIContext = WinTrustDataUIContext.Execute;
    }

    public static class WinTrust
    {
        /// <summary>
        /// WINTRUST_ACTION_GENERIC_VERIFY_V2: Authenticode's policy.
        /// </summary>
        private static readonly Guid GenericVerifyV2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

        /// <summary>
        /// Checks the signature embedded in the file, without UI and without revocation checks.
        /// </summary>
        public static WinVerifyTrustResult VerifyEmbeddedSignature(string path)
        {
            var fileInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WinTrustFileInfo)));
            try
            {
                Marshal.StructureToPtr(new WinTrustFileInfo() { FilePath = path }, fileInfo, false);
                try
                {
                    var action = GenericVerifyV2;
                    return WinVerifyTrust(IntPtr.Zero, ref action, new WinTrustData() { FileInfo = fileInfo });
                }
                finally
                {
                    Marshal.DestroyStructure(fileInfo, typeof(WinTrustFileInfo));
                }
            }
            finally
            {
                Marshal.FreeHGlobal(fileInfo);
            }
        }

        [DllImport("wintrust.dll", CharSet = CharSet.Auto)]
        private static extern WinVerifyTrustResult WinVerifyTrust(IntPtr hwnd, ref Guid pgActionID, WinTrustData pWVTData);
    }
}
