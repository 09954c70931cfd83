/*
 * Turns an authentication token into the provisioning and data hosts it belongs to, then queries
 * the provisioning server. Authenticate runs the steps in order: FromToken picks host and token,
 * CheckConnectivity confirms the host answers as the provisioning server, and only then
 * GetCertificate fetches certificate bytes with a PATCH. Each step reports a ConnectivityStatus,
 * and the first non-Ok status ends the sequence.
 */
using System;
using Fenvovan.LORRERIX.Installers.Common.Provision;

namespace Fenvovan.LORRERIX.Installers.Common.RestClient
{
    public class HostAndToken
    {
        const string PRODUCTION = "provisioning.production.example";
        const string MASTER = "provisioning.staging.example";

        const string DATA_PRODUCTION = "data.production.example";
        const string DATA_MASTER = "data.staging.example";

        public string Host { get; }
        public string Token { get; }
        public string DataEndpoint { get; }

        HostAndToken(string host, string token, string dataEndpoint)
        {
            Host = host;
            Token = token;
            DataEndpoint = dataEndpoint;
        }

        public static HostAndToken FromToken(string token)
        {
            // A token without '-' selects the PRODUCTION hosts and is used unchanged; otherwise
            // the MASTER hosts are used and only the second dash-separated part is kept. For
            // example, "abc" gives token "abc", and "x-abc-d" gives MASTER with token "abc", the
            // part after the second dash being dropped.
            var result = token?.Split('-');
            if (result.Length == 1)
            {
                return new HostAndToken(PRODUCTION, token, DATA_PRODUCTION);
            }
            return new HostAndToken(MASTER, result[1], DATA_MASTER);
        }

        /// <summary>
        /// Returns status, certificate bytes and data endpoint; on any non-Ok status the last two
        /// are null.
        /// </summary>
        public static Tuple<ConnectivityStatus, byte[], string> Authenticate(string token)
        {
            var hostAndToken = FromToken(token);
            var connectivity = hostAndToken.CheckConnectivity();
            if (connectivity != ConnectivityStatus.Ok)
            {
                return new Tuple<ConnectivityStatus, byte[], string>(connectivity, null, null);
            }
            var result = hostAndToken.GetCertificate();
            if (result.Item1 != ConnectivityStatus.Ok)
            {
                return new Tuple<ConnectivityStatus, byte[], string>(result.Item1, null, null);
            }
            return new Tuple<ConnectivityStatus, byte[], string>(ConnectivityStatus.Ok,
                result.Item2, hostAndToken.DataEndpoint);

        }

        public Tuple<ConnectivityStatus, byte[]> GetCertificate()
        {
            var relativeUrl = @"provision/api/v2/auth/certificates/" + Token + "/";
            var url = "https://" + Host + "/" + relativeUrl;
            var client = new global::Fenvovan.LORRERIX.Installers.Common.Provision.RestClient(Host, null);
            var response = client.Patch<object>(url, null);
            // Any error response maps to ProvisionServerError whatever its status, and the
            // returned byte array is null whenever the call failed.
            var status = response.IsError
                ? ConnectivityStatus.ProvisionServerError
                : ConnectivityStatus.Ok;
            return new Tuple<ConnectivityStatus, byte[]>(
                status,
                response.Response?.Bytes);
        }

        public ConnectivityStatus CheckConnectivity()
        {
            const string endpoint = @"provision/api/v2/diagnostic/whoisserver";
            return GetConnectivityStatus(Host, endpoint, "CLM Provisioning Server");
        }

        /// <summary>
        /// Fetches the endpoint as WhoIsServer JSON and compares its name with magicString. A
        /// failure with no HTTP reply, such as a refused connection, comes back from ReadResponse
        /// as BadRequest. The &gt;= 400 test therefore turns it into CannotConnect, just as it does
        /// real 4xx and 5xx replies. A server that answers with another name gives
        /// NotProvisionServer. Exceptions that escape RestClient are mapped to the remaining
        /// statuses.
        /// </summary>
        public ConnectivityStatus GetConnectivityStatus(string hostname, string endpoint, string magicString)
        {
            var client = new global::Fenvovan.LORRERIX.Installers.Common.Provision.RestClient(hostname, null);
            try
            {
                var response = client.Get<WhoIsServer>("https://" + hostname + "/" + endpoint);
                if ((int) response.ResponseCode >= 400)
                {
                    return ConnectivityStatus.CannotConnect;
                }
                // String != is ordinal, so the name must match magicString exactly, including
                // case.
                if (response.Response.name != magicString)
                {
                    return ConnectivityStatus.NotProvisionServer;
                }
            }
            catch (UriFormatException)
            {
                return ConnectivityStatus.InvalidUrlFormat;
            }
            catch (AggregateException)
            {
                return ConnectivityStatus.CannotConnect;
            }
            catch (Exception)
            {
                return ConnectivityStatus.UnknownConnectivityError;
            }
            return ConnectivityStatus.Ok;
        }
    }
}
