namespace Fenvovan.LORRERIX.Installers.Common.RestClient
{
    /// <summary>
    /// Outcome of talking to the provisioning server.
    /// </summary>
    public enum ConnectivityStatus
    {
        Ok,
        ProvisionServerError,
        CannotConnect,
        NotProvisionServer,
        InvalidUrlFormat,
        UnknownConnectivityError
    }
}
