/*
 * Immutable result of a RestClient call that holds either a deserialized response or error
 * details, with the HTTP status in both cases.
 */
using System.Net;

namespace Fenvovan.LORRERIX.Installers.Common.Provision
{
    public struct RestResponse<TResponse> where TResponse : class
    {
        public readonly TResponse Response;
        public readonly string ErrorResponse;
        public readonly string ErrorMessage;
        public readonly HttpStatusCode ResponseCode;

        /// <summary>
        /// True when either error text is set. The success constructor leaves both null, so it
        /// reports false, and so does a default-initialized struct, whose ResponseCode is 0.
        /// </summary>
        public bool IsError
        {
            get { return ErrorResponse != null || ErrorMessage != null; }
        }

        public RestResponse(TResponse response, HttpStatusCode responseCode)
        {
            Response = response;
            ErrorResponse = null;
            ErrorMessage = null;
            ResponseCode = responseCode;
        }

        public RestResponse(string errorResponse, string errorMessage, HttpStatusCode responseCode)
        {
            Response = null;
            ErrorResponse = errorResponse;
            ErrorMessage = errorMessage;
            ResponseCode = responseCode;
        }

        /// <summary>
        /// Error with a message but no response body; IsError is true only if message is non-null.
        /// </summary>
        public RestResponse(string message, HttpStatusCode responseCode)
        {
            Response = null;
            ErrorResponse = null;
            ErrorMessage = message;
            ResponseCode = responseCode;
        }

    }

}
