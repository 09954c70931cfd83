/*
 * Gets the current UTC time from an NTP server over UDP. GetUtcTime sends a 48-byte client request
 * to port 123 and reads the transmit timestamp from the reply. It then converts that timestamp
 * from seconds since 1900 into a DateTime. Replies below stratum 2 are checked for a kiss-of-death
 * code, and every failure inside the query reaches the caller as an NtpException.
 */
namespace Fenvovan.LORRERIX.DataAcquiring.Ntp
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;

    public class NtpTimeServer : ITimeServer
    {
        private static readonly string[] _killCodes = new[]
        {
            "ACST", "AUTH", "AUTO", "BCST", "CRYP", "DENY", "DROP",
            "RSTR", "INIT", "MCST", "NKEY", "RATE", "RMOT", "STEP"
        };

        public NtpTimeServer(string serverUrl = "0.pool.ntp.org")
        {
            ServerUrl = serverUrl;
        }

        public string ServerUrl { get; }

        /// <summary>
        /// Returns true only for an exact, case-sensitive match with one of the listed
        /// four-character codes; null and other lengths give false.
        /// </summary>
        public bool IsKissOfDeathCode(string code)
        {
            if (code == null)
                return false;
            if (code.Length != 4)
                return false;
            return _killCodes.Contains(code);
        }

        public DateTime GetUtcTime()
        {
            var ntpData = new byte[48];
            ntpData[0] = 0x1B; //LeapIndicator = 0 (no warning), VersionNum = 3, Mode = 3 (Client Mode)

            DateTime networkDateTime;
            string referenceIdentifier;
            try
            {
                // Only the first resolved IPv4 address is tried, as the socket below is IPv4.
                var address = Dns.GetHostAddresses(ServerUrl).First(x => x.AddressFamily == AddressFamily.InterNetwork);
                var ep = new IPEndPoint(address, 123);

                using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
                {
                    socket.Connect(ep);
                    // Receive throws after one second if no reply arrives, and the catch below
                    // turns that into an NtpException.
                    socket.ReceiveTimeout = 1000; // 1 second
                    socket.Send(ntpData);
                    socket.Receive(ntpData);
                }

                // Bytes 40–47 are the transmit timestamp, 32-bit seconds then 32-bit fraction, in
                // network byte order; the swap below converts them for a little-endian machine.
                ulong intPart = BitConverter.ToUInt32(ntpData, 40);
                ulong fractPart = BitConverter.ToUInt32(ntpData, 44);

                const int stratumIndex = 1;
                // For stratum 0 or 1, the reference identifier at bytes 12–15 is read as ASCII and
                // compared against the kiss codes.
                if (ntpData[stratumIndex] < 2)
                {
                    const int kodIndex = 12;
                    referenceIdentifier = Encoding.ASCII.GetString(ntpData, kodIndex, 4);
                    if (IsKissOfDeathCode(referenceIdentifier))
                        throw new NtpException(
                            "NTP - server rejected with response code [" + referenceIdentifier + "]", null,
                            referenceIdentifier);
                }

                intPart = SwapEndianness(intPart);
                fractPart = SwapEndianness(fractPart);

                // The fraction is scaled by 1000/2^32; e.g. fractPart 0x80000000 adds 500 ms.
                ulong milliseconds = intPart * 1000 + fractPart * 1000 / 0x100000000L;

                networkDateTime = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                networkDateTime = networkDateTime.AddMilliseconds(milliseconds);

                // An implausible reply is rejected here; e.g. a zero timestamp yields 1900-01-01.
                if (networkDateTime.Year < 2016)
                    throw new NtpException("Invalid server time: " + networkDateTime, null, null);
            }
            catch (Exception ex) when (!(ex is NtpException))
            {
                // Every other failure leaves as a new NtpException with a null code and the
                // caught exception as inner.
                throw new NtpException(ex.Message, ex, null);
            }

            return networkDateTime;
        }

        /// <summary>
        /// Reverses the four low bytes and ignores the upper 32 bits; e.g. 0x11223344 becomes
        /// 0x44332211.
        /// </summary>
        private uint SwapEndianness(ulong x)
        {
            return (uint) (((x & 0x000000ff) << 24) +
                           ((x & 0x0000ff00) << 8) +
                           ((x & 0x00ff0000) >> 8) +
                           ((x & 0xff000000) >> 24));
        }
    }
}
