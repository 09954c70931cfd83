/*
 * REST client for the updater API, scoped to one machine id. Each call builds a URL from the host,
 * the /api/v1 prefix and an endpoint template. It sends the request through the inherited Get or
 * Post methods and turns any error response into a RestException carrying the URL and response
 * code. Successful calls return the deserialized response body.
 */
using Fenvovan.LORRERIX.Installers.Common.Provision;
using System.Collections.Generic;
using System;
using Fenvovan.LORRERIX.Installers.Common.RestClient.WebRequestFactory;

namespace Fenvovan.LORRERIX.Updater.UpdaterClient
{
    /// <summary>
    /// Relies on the base RestClient for Host, the HTTP transport and the Get and Post helpers.
    /// </summary>
    public class Client : RestClient
    {
        public readonly string MachineId;
        /// <summary>
        /// Inserted between Host and every endpoint path.
        /// </summary>
        public readonly string ApiUrl = "/api/v1";

        /// <summary>
        /// The machine id is also handed to the base as a mid key-value pair alongside the root CA
        /// and optional request factory.
        /// </summary>
        public Client(string host, string machineId, byte[] rootCa, IHttpWebRequestFactory requestFactory = null)
            : base(host, rootCa, requestFactory, new KeyValuePair<string, string>("mid", machineId))
        {
            MachineId = machineId;
        }

        public string GenerateUri(string endpoint, string machineId)
        {
            string uri = String.Format(endpoint, machineId);
            return Host + ApiUrl + uri;
        }

        /// <exception cref="Fenvovan.LORRERIX.Installers.Common.Provision.RestException">possible rest exceptions</exception>
        public WellKnown GetWellKnown()
        {
            var uri = GenerateUri("/wellknown/", MachineId);

            var wellknownResponse = Get<WellKnown>(uri);
            // Only ErrorResponse is passed here, with no fallback to ErrorMessage as GetSw and
            // GetConfig use.
            if (wellknownResponse.IsError)
            {
                throw new RestException(uri, wellknownResponse.ResponseCode, wellknownResponse.ErrorResponse);
            }

            return wellknownResponse.Response;
        }

        /// <exception cref="Fenvovan.LORRERIX.Installers.Common.Provision.RestException">possible rest exceptions</exception>
        public Sw GetSw()
        {
            var uri = GenerateUri("/sw/{0}/", MachineId);

            var swResponse = Get<Sw>(uri);
            if (swResponse.IsError)
            {
                // Falls back to ErrorMessage when no error body was returned, so the exception
                // still carries some text.
                throw new RestException(uri, swResponse.ResponseCode, swResponse.ErrorResponse ?? swResponse.ErrorMessage);
            }

            return swResponse.Response;
        }

        /// <summary>
        /// Posts to the same URL that GetSw reads and returns the Sw the server sends back.
        /// </summary>
        public Sw PostSwModuleVersion(ReportVersion version)
        {
            var uri = GenerateUri("/sw/{0}/", MachineId);
            var swResponse = Post<ReportVersion, Sw>(uri, version);
            if (swResponse.IsError)
            {
                throw new RestException(uri, swResponse.ResponseCode, swResponse.ErrorResponse);
            }

            return swResponse.Response;
        }


        /// <exception cref="Fenvovan.LORRERIX.Installers.Common.Provision.RestException">possible Rest exceptions</exception>
        public Config GetConfig()
        {
            var uri = GenerateUri("/config/{0}/", MachineId);
            var configResponse = Get<Config>(uri);
            if (configResponse.IsError)
            {
                throw new RestException(uri, configResponse.ResponseCode, configResponse.ErrorResponse ?? configResponse.ErrorMessage);
            }

            return configResponse.Response;
        }

        /// <exception cref="Fenvovan.LORRERIX.Installers.Common.Provision.RestException">possible Rest exceptions</exception>
        public ReportError PostError(ReportError error)
        {
            // Reports the error, then returns the server's echoed ReportError or throws on an
            // error response.
            var uri = GenerateUri("/error/{0}/", MachineId);

            var errorResponse = Post<ReportError, ReportError>(uri, error);

            if (errorResponse.IsError)
            {
                throw new RestException(uri, errorResponse.ResponseCode, errorResponse.ErrorResponse);
            }

            return errorResponse.Response;
        }
    }



}
