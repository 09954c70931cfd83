using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Fenvovan.LORRERIX.DataAcquiring.Ntp;
using Xunit;

namespace Lorrerix.Tests.DataAcquiring
{
    public class NtpTests
    {
        /// <summary>The NTP server .ci/run starts on this machine (chrony on 127.0.0.1).</summary>
        [Fact]
        public void TimeComesFromTheServerOnThisMachine()
        {
            var time = new NtpTimeServer("127.0.0.1").GetUtcTime();
            Assert.Equal(DateTimeKind.Utc, time.Kind);
            Assert.InRange((time - DateTime.UtcNow).TotalSeconds, -2, 2);
            // *.localhost names resolve to ::1 first, then to 127.0.0.1.
            Assert.InRange((new NtpTimeServer("ntp.localhost").GetUtcTime() - DateTime.UtcNow).TotalSeconds, -2, 2);
        }

        [Fact]
        public void RefusalKeepsItsKissOfDeathCode()
        {
            // A server that refuses: stratum 0 and the code in the reference identifier.
            using (var server = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.2"), 123)))
            {
                var answer = Task.Run(() =>
                {
                    var client = new IPEndPoint(IPAddress.Any, 0);
                    server.Receive(ref client);
                    var reply = new byte[48];
                    reply[0] = 0x1C;
                    Encoding.ASCII.GetBytes("RATE").CopyTo(reply, 12);
                    server.Send(reply, reply.Length, client);
                });
                var refused = Assert.Throws<NtpException>(() => new NtpTimeServer("127.0.0.2").GetUtcTime());
                Assert.Equal("RATE", refused.Code);
                answer.Wait();
            }

            // Nobody answers here: an error without a code.
            var unanswered = Assert.Throws<NtpException>(() => new NtpTimeServer("127.0.0.3").GetUtcTime());
            Assert.Null(unanswered.Code);
            Assert.IsAssignableFrom<SocketException>(unanswered.InnerException);
        }
    }
}
