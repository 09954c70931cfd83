using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Fenvovan.LORRERIX.Updater
{
    /// <summary>
    /// Windows Installer (msi.dll): installed products by upgrade code, package properties, and the silent
    /// install with its log. Strings go as the platform's text type (CharSet.Auto).
    /// </summary>
    public static class NativeMethods
    {
        public enum MsiExecResponses : uint
        {
            ERROR_SUCCESS = 0,
            ERROR_INVALID_PARAMETER = 87,
            ERROR_MORE_DATA = 234,
            ERROR_NO_MORE_ITEMS = 259,
            ERROR_INSTALL_FAILURE = 1603,
            ERROR_UNKNOWN_PRODUCT = 1605,
            ERROR_UNKNOWN_PROPERTY = 1608,
            ERROR_INSTALL_PACKAGE_OPEN_FAILED = 1619,
            ERROR_INSTALL_PACKAGE_INVALID = 1620,
            ERROR_PRODUCT_VERSION = 1638,
        }

        public enum MsiProductState
        {
            INSTALLSTATE_INVALIDARG = -2,
            INSTALLSTATE_UNKNOWN = -1,
            INSTALLSTATE_ADVERTISED = 1,
            INSTALLSTATE_ABSENT = 2,
            INSTALLSTATE_DEFAULT = 5,
        }

        public enum MsiExecUILevel
        {
            INSTALLUILEVEL_NOCHANGE = 0,
            INSTALLUILEVEL_DEFAULT = 1,
            INSTALLUILEVEL_NONE = 2,
            INSTALLUILEVEL_BASIC = 3,
            INSTALLUILEVEL_REDUCED = 4,
            INSTALLUILEVEL_FULL = 5,
        }

        [Flags]
        public enum MsiLogModes : uint
        {
            INSTALLLOGMODE_FATALEXIT = 0x1,
            INSTALLLOGMODE_ERROR = 0x2,
            INSTALLLOGMODE_WARNING = 0x4,
            INSTALLLOGMODE_USER = 0x8,
            INSTALLLOGMODE_INFO = 0x10,
            INSTALLLOGMODE_RESOLVESOURCE = 0x40,
            INSTALLLOGMODE_OUTOFDISKSPACE = 0x80,
            INSTALLLOGMODE_ACTIONSTART = 0x100,
            INSTALLLOGMODE_ACTIONDATA = 0x200,
            INSTALLLOGMODE_PROPERTYDUMP = 0x400,
            INSTALLLOGMODE_COMMONDATA = 0x800,
            INSTALLLOGMODE_VERBOSE = 0x1000,
        }

        public enum MsiLogAttributes : uint
        {
            INSTALLLOGATTRIBUTES_APPEND = 1,
        }

        /// <summary>
        /// Opens the package without looking at the machine's state.
        /// </summary>
        private const uint MSIOPENPACKAGEFLAGS_IGNOREMACHINESTATE = 1;

        /// <summary>
        /// A product code in its string form, {XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX}, with the terminating null.
        /// </summary>
        private const int GuidLength = 39;

        /// <summary>
        /// An installed product, by its product code.
        /// </summary>
        public class MsiApplication
        {
            public readonly string VersionString;
            public readonly string PackageName;

            public MsiApplication(string productCode)
            {
                this.VersionString = GetValue((StringBuilder buffer, ref uint length) => MsiGetProductInfo(productCode, "VersionString", buffer, ref length), productCode);
                this.PackageName = GetValue((StringBuilder buffer, ref uint length) => MsiGetProductInfo(productCode, "PackageName", buffer, ref length), productCode);
            }
        }

        /// <summary>
        /// The properties of a package file, read without installing it.
        /// </summary>
        public class MsiPackage
        {
            public readonly string UpgradeCode;
            public readonly string VersionString;

            public MsiPackage(string msiPath)
            {
                uint handle;
                var result = MsiOpenPackageEx(msiPath, MSIOPENPACKAGEFLAGS_IGNOREMACHINESTATE, out handle);
                if (result != MsiExecResponses.ERROR_SUCCESS)
                {
                    throw new MsiException(result, "Unable to open package " + msiPath);
                }

                try
                {
                    this.UpgradeCode = GetValue((StringBuilder buffer, ref uint length) => MsiGetProductProperty(handle, "UpgradeCode", buffer, ref length), msiPath);
                    this.VersionString = GetValue((StringBuilder buffer, ref uint length) => MsiGetProductProperty(handle, "ProductVersion", buffer, ref length), msiPath);
                }
                finally
                {
                    MsiCloseHandle(handle);
                }
            }
        }

        /// <summary>
        /// Every log message the installer writes, as its verbose log has them.
        /// </summary>
        public static MsiLogModes MsiGetDefaultLogFlags()
        {
            return MsiLogModes.INSTALLLOGMODE_FATALEXIT | MsiLogModes.INSTALLLOGMODE_ERROR | MsiLogModes.INSTALLLOGMODE_WARNING
                | MsiLogModes.INSTALLLOGMODE_USER | MsiLogModes.INSTALLLOGMODE_INFO | MsiLogModes.INSTALLLOGMODE_RESOLVESOURCE
                | MsiLogModes.INSTALLLOGMODE_OUTOFDISKSPACE | MsiLogModes.INSTALLLOGMODE_ACTIONSTART | MsiLogModes.INSTALLLOGMODE_ACTIONDATA
                | MsiLogModes.INSTALLLOGMODE_PROPERTYDUMP | MsiLogModes.INSTALLLOGMODE_COMMONDATA | MsiLogModes.INSTALLLOGMODE_VERBOSE;
        }

        /// <summary>
        /// The product codes of the installed products that share the upgrade code.
        /// </summary>
        public static List<string> GetProductCodes(string upgradeCode)
        {
            var result = new List<string>();
            var buffer = new StringBuilder(GuidLength);
            for (uint i = 0; MsiEnumRelatedProducts(upgradeCode, 0, i, buffer) == MsiExecResponses.ERROR_SUCCESS; i++)
            {
                result.Add(buffer.ToString());
            }

            return result;
        }

        private delegate MsiExecResponses ReadValue(StringBuilder buffer, ref uint length);

        /// <summary>
        /// Asks for the value's length first (no buffer), then reads it into a buffer of that size.
        /// </summary>
        private static string GetValue(ReadValue read, string source)
        {
            var length = 0u;
            var result = read(null, ref length);
            if (result == MsiExecResponses.ERROR_SUCCESS || result == MsiExecResponses.ERROR_MORE_DATA)
            {
                var buffer = new StringBuilder((int)++length);
                result = read(buffer, ref length);
                if (result == MsiExecResponses.ERROR_SUCCESS)
                {
                    return buffer.ToString();
                }
            }

            throw new MsiException(result, "Unable to read from " + source);
        }

        [DllImport("msi.dll", CharSet = CharSet.Auto)]
        private static extern MsiExecResponses MsiEnumRelatedProducts(string lpUpgradeCode, uint dwReserved, uint iProductIndex, StringBuilder lpProductBuf);

        [DllImport("msi.dll", CharSet = CharSet.Auto)]
        public static extern MsiProductState MsiQueryProductState(string szProduct);

        [DllImport("msi.dll", CharSet = CharSet.Auto)]
        private static extern MsiExecResponses MsiGetProductInfo(string szProduct, string szProperty, StringBuilder lpValueBuf, ref uint pcchValueBuf);

        [DllImport("msi.dll", CharSet = CharSet.Auto)]
        private static extern MsiExecResponses MsiOpenPackageEx(string szPackagePath, uint dwOptions, out uint hProduct);

        [DllImport("msi.dll", CharSet = CharSet.Auto)]
        private static extern MsiExecResponses MsiGetProductProperty(uint hProduct, string szProperty, StringBuilder lpValueBuf, ref uint pcchValueBuf);

        [DllImport("msi.dll")]
        private static extern MsiExecResponses MsiCloseHandle(uint hAny);

        [DllImport("msi.dll")]
        public static extern MsiExecUILevel MsiSetInternalUI(MsiExecUILevel dwUILevel, IntPtr phWnd);

        [DllImport("msi.dll", CharSet = CharSet.Auto)]
        public static extern MsiExecResponses MsiEnableLog(MsiLogModes dwLogMode, string szLogFile, MsiLogAttributes dwLogAttributes);

        [DllImport("msi.dll", CharSet = CharSet.Auto)]
        public static extern MsiExecResponses MsiInstallProduct(string szPackagePath, string szCommandLine);
    }
}
