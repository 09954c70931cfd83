using System;

namespace Fenvovan.LORRERIX.Updater.WinTrust
{
    /// <summary>
    /// These enums mirror WINTRUST_DATA fields passed to WinVerifyTrust. Their numeric values are
    /// fixed by the Windows API, and the uint base matches DWORD.
    /// </summary>
    internal enum WinTrustDataUIChoice : uint
    {
        All = 1,
        None = 2,
        NoBad = 3,
        NoGood = 4
    }

    /// <summary>
    /// Selects whether revocation is checked for the whole chain (1) or not at all (0).
    /// </summary>
    internal enum WinTrustDataRevocationChecks : uint
    {
        None = 0x00000000,
        WholeChain = 0x00000001
    }

    /// <summary>
    /// Specifies which member of the WINTRUST_DATA.
    /// Union the caller has passed.
    /// </summary>
    internal enum WinTrustDataChoice : uint
    {
        /// <summary>
        /// disk FILE
        /// </summary>
        File = 1,

        /// <summary>
        /// File inside a catalog
        /// </summary>
        Catalog = 2,

        /// <summary>
        /// client-initialized structure.
        /// </summary>
        Blob = 3,

        /// <summary>
        /// Signer data
        /// </summary>
        Signer = 4,

        /// <summary>
        /// A certificate
        /// </summary>
        Certificate = 5
    }

    /// <summary>
    /// A Verify call keeps state open, which must later be released with a Close call.
    /// </summary>
    internal enum WinTrustDataStateAction : uint
    {
        Ignore = 0x00000000,

        Verify = 0x00000001,

        Close = 0x00000002,

        AutoCache = 0x00000003,

        AutoCacheFlush = 0x00000004
    }

    /// <summary>
    /// Each member is a distinct bit, so they are combined with bitwise OR.
    /// </summary>
    [Flags()]
    internal enum WinTrustDataProvFlags : uint
    {
        /// <summary>
        /// Use IE4 trust policy.
        /// </summary>
        UseIe4TrustFlag = 0x00000001,

        /// <summary>
        /// No IE4 certificate chain. (no meaning if UseIe4TrustFlag has not 
        /// been set.)
        /// </summary>
        NoIe4ChainFlag = 0x00000002,

        /// <summary>
        /// Do not check for certificate's assigned usages.
        /// </summary>
        NoPolicyUsageFlag = 0x00000004,

        /// <summary>
        /// Disable revocation checks.
        /// </summary>
        RevocationCheckNone = 0x00000010,

        /// <summary>
        /// Revocation check the end cert.
        /// </summary>
        RevocationCheckEndCert = 0x00000020,

        /// <summary>
        /// Revocation check entire chain.
        /// </summary>
        RevocationCheckChain = 0x00000040,

        /// <summary>
        /// Revocation check entire chain except the root certificate.
        /// </summary>
        RevocationCheckChainExcludeRoot = 0x00000080,

        /// <summary>
        /// Use the safer, instead of CAPI's trust provider.
        /// </summary>
        SaferFlag = 0x00000100,

        HashOnlyFlag = 0x00000200,

        UseDefaultOsverCheck = 0x00000400,

        LifetimeSigningFlag = 0x00000800,

        CacheOnlyUrlRetrieval = 0x00001000,

        DisableMD2andMD4 = 0x00002000
    }

    /// <summary>
    /// The implicit values are Execute = 0 and Install = 1, matching the API constants; keep this
    /// order.
    /// </summary>
    internal enum WinTrustDataUIContext : uint
    {
        Execute,
        Install
    }
}
