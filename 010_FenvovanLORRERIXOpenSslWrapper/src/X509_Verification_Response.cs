namespace Fenvovan.LORRERIX.OpenSslWrapper
{
    /// <summary>
    /// OpenSSL's result of a certificate check (its X509_V_ codes); other results keep their number.
    /// </summary>
    public enum X509_Verification_Response
    {
        X509_V_OK = 0,
        X509_V_ERR_HOSTNAME_MISMATCH = 62
    }
}
