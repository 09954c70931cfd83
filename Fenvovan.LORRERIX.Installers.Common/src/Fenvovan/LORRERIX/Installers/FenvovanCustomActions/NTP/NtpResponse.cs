/*
 * Holds the outcome of one time server query, either a server time or the NtpException that
 * replaced it, together with the local UTC time taken at the query, and derives the clock offset
 * from the two times.
 */
namespace Fenvovan.LORRERIX.Installers.FenvovanCustomActions.NTP
{
    using System;
    using DataAcquiring.Ntp;

    public class NtpResponse
    {
        #region Properties

        public readonly string Ip;

        public readonly NtpException NtpException;

        public readonly TimeServerType TimeServerType;

        public readonly DateTime? ServerTimeUtc;

        public readonly DateTime ClientTimeUtc;

        #endregion Properties

        #region Constructor

        public NtpResponse(string ip, NtpException ntpException, DateTime? serverTimeUtc, DateTime clientTimeUtc, TimeServerType timeServerType)
        {
            this.Ip = ip;
            this.NtpException = ntpException;
            this.ServerTimeUtc = serverTimeUtc;
            this.ClientTimeUtc = clientTimeUtc;
            this.TimeServerType = timeServerType;
        }

        #endregion Constructor

        #region Public methods

        /// <summary>
        /// Returns server time minus client time, positive when the server is ahead; e.g. a server
        /// time 2 s later than the client time gives +2 s. Null when the query failed, and also
        /// when ServerTimeUtc is null, because the lifted subtraction then yields null.
        /// </summary>
        public TimeSpan? GetOffset()
        {
            return this.NtpException == null
                             ? this.ServerTimeUtc - this.ClientTimeUtc
                             : null;
        }

        #endregion Public methods
    }
}
