/*
 * Defines the numeric error codes the updater reports and the kinds of package file it recognizes.
 */
namespace Fenvovan.LORRERIX.Updater
{
    public enum ErrorCode
    {
        /// <summary>
        /// Members take implicit ordinals, so this is 0 and FENVOVAN_UNKNOWN_FILES_IN_ZIP is 10;
        /// ReportError sends them as ints, so reordering changes reported codes.
        /// </summary>
        FENVOVAN_PARTIAL_DOWNLOAD_EXISTS,
        FENVOVAN_SIGNATURE_FAILED,
        FENVOVAN_MULTIPLE_APPS_INSTALLED,
        FENVOVAN_SELF_UPDATE_NOT_ALLOWED,
        FENVOVAN_UUID_AND_UPGRADE_CODE_DOES_NOT_MATCH,
        FENVOVAN_PRODUCT_NAME_DOES_NOT_MATCH,
        FENVOVAN_VERSION_STRING_DOES_NOT_MATCH,
        FENVOVAN_UNINSTALL_NOT_SUPPORTED,
        FENVOVAN_FIRST_INSTALL_IS_NOT_SUPPORTED,
        FENVOVAN_UNKNOW_FILE_FORMAT,
        FENVOVAN_UNKNOWN_FILES_IN_ZIP,

        FENVOVAN_REST_EXCEPTION = 100, // avoid collisions between MSI error codes
    }

    /// <summary>
    /// Unknown is the fallback for any file that is neither MSI nor ZIP.
    /// </summary>
    public enum FileType
    {
        MSI,
        ZIP,
        Unknown,
    }
}
