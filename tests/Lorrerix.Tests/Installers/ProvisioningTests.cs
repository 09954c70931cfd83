using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Fenvovan.LORRERIX.Installers.Common;
using Fenvovan.LORRERIX.Installers.Common.Helpers;
using Fenvovan.LORRERIX.Installers.Common.Provision;
using Fenvovan.LORRERIX.Installers.Common.RestClient;
using Fenvovan.LORRERIX.Installers.Common.RestClient.WebRequestFactory;
using Xunit;

namespace Lorrerix.Tests.Installers
{
    /// <summary>
    /// Provisioning, the updater CN check and the REST client against the HTTPS stand-in. The provisioning hosts are
    /// fixed in the code; the Examples program reaches them through its proxy setting (http_proxy), which names the
    /// stand-in.
    /// </summary>
    public class ProvisioningTests : IClassFixture<HttpsStandIn>
    {
        /// <summary>
        /// Where a type is expected, as in Get&lt;WhoIsServer&gt;, the name still means the
        /// response type and not this constant.
        /// </summary>
        private const string WhoIsServer = "/provision/api/v2/diagnostic/whoisserver";
        private readonly HttpsStandIn server;

        public ProvisioningTests(HttpsStandIn server)
        {
            this.server = server;
            // The provisioning check accepts a server by this name; the test with another name
            // shows that it then reports NotProvisionServer.
            server.Reply("GET", WhoIsServer, Encoding.UTF8.GetBytes("{\"name\":\"CLM Provisioning Server\",\"version\":\"2\"}"));
            server.Reply("GET", "/api/v1/wellknown/", Encoding.UTF8.GetBytes("{\"name\":\"IPC_UPDATER\"}"));
        }

        /// <summary>
        /// Binding to port 0 lets the system pick a free port, and stopping the listener leaves
        /// that port closed, so connecting to it is refused.
        /// </summary>
        private static int ClosedPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private string Authenticate(string token, int? proxyPort = null)
        {
            var proxy = new Dictionary<string, string> { { "http_proxy", "http://localhost:" + (proxyPort ?? server.Port) } };
            return Programs.Example(null, proxy, "installers", "provision", token).Trim();
        }

        [Fact]
        public void TokenIsTradedForTheMachineCertificate()
        {
            // Any bytes serve as the certificate here; the program reports how many it got, so the
            // expected text uses this file's length.
            var certificate = File.ReadAllBytes(Path.Combine(server.Certificates, "root.cer"));
            server.Reply("PATCH", "/provision/api/v2/auth/certificates/abc/", certificate);

            // The token x-abc-y asks for the certificate abc on the staging host, and the bare
            // token abc asks for it on production, so one PATCH reply serves both calls.
            Assert.Equal("Ok: " + certificate.Length + " certificate bytes, data endpoint data.staging.example", Authenticate("x-abc-y"));
            Assert.Equal("Ok: " + certificate.Length + " certificate bytes, data endpoint data.production.example", Authenticate("abc"));
            // The staging host shows up in the logged PATCH, which shows the request went out by
            // way of the proxy.
            Assert.Contains(server.Requests(), x => x.Contains("\"PATCH\"") && x.Contains("provisioning.staging.example"));
        }

        [Fact]
        public void ProvisioningFailuresKeepTheirStatus()
        {
            // No PATCH reply exists for the id unknown, so the server's error comes back as
            // ProvisionServerError with zero certificate bytes.
            Assert.StartsWith("ProvisionServerError: 0 certificate bytes", Authenticate("x-unknown-y"));
            // A refused proxy connection is reported as CannotConnect.
            Assert.StartsWith("CannotConnect:", Authenticate("abc", ClosedPort()));
            server.Reply("GET", WhoIsServer, Encoding.UTF8.GetBytes("{\"name\":\"Some Other Server\"}"));
            try
            {
                // The whoisserver name no longer matches, so the program stops with
                // NotProvisionServer before asking for a certificate.
                Assert.StartsWith("NotProvisionServer:", Authenticate("abc"));
            }
            finally
            {
                // Puts back the reply that the constructor registers for the tests that follow.
                server.Reply("GET", WhoIsServer, Encoding.UTF8.GetBytes("{\"name\":\"CLM Provisioning Server\",\"version\":\"2\"}"));
            }
        }

        [Fact]
        public void UpdaterCnIsTheCommonNameOfTheServerCertificate()
        {
            Assert.Equal("updater.example", HttpHelpers.GetCnFromRequest(server.Url, null));
        }

        [Fact]
        public void OnlyTheMakersRootCaAndTheUpdaterServiceAreAccepted()
        {
            using (var foreign = HttpsStandIn.WithRootSerial("0x1234"))
            {
                foreign.Reply("GET", "/api/v1/wellknown/", Encoding.UTF8.GetBytes("{\"name\":\"IPC_UPDATER\"}"));
                // The foreign root is not in the trust store, so the request fails during the
                // handshake with TrustFailure.
                var refused = Assert.Throws<WebException>(() => HttpHelpers.GetCnFromRequest(foreign.Url, null));
                Assert.Equal(WebExceptionStatus.TrustFailure, refused.Status);
                foreign.Reply("GET", WhoIsServer, Encoding.UTF8.GetBytes("{\"name\":\"CLM Provisioning Server\"}"));
                // The whoisserver reply would pass the name check, but the TLS refusal on the
                // foreign root surfaces from provisioning as CannotConnect.
                Assert.StartsWith("CannotConnect:", Authenticate("abc", foreign.Port));

                foreign.Reply("GET", "/api/v1/wellknown/", Encoding.UTF8.GetBytes("{\"name\":\"OTHER\"}"));
                server.Reply("GET", "/api/v1/wellknown/", Encoding.UTF8.GetBytes("{\"name\":\"OTHER\"}"));
                // A trusted server whose wellknown name is not IPC_UPDATER is rejected, and the
                // exception message holds the name it got in brackets.
                var other = Assert.Throws<Exception>(() => HttpHelpers.GetCnFromRequest(server.Url, null));
                Assert.Contains("[OTHER]", other.Message);
                // Puts back the reply that the later tests and the constructor's setup expect.
                server.Reply("GET", "/api/v1/wellknown/", Encoding.UTF8.GetBytes("{\"name\":\"IPC_UPDATER\"}"));
            }
            // A root that only carries the maker's serial is not the maker's root CA.
            using (var forged = HttpsStandIn.WithRootSerial("0xD32E4FEEF4A2B093"))
            {
                forged.Reply("GET", "/api/v1/wellknown/", Encoding.UTF8.GetBytes("{\"name\":\"IPC_UPDATER\"}"));
                // The forged root carries the same serial but is a different certificate that the
                // store does not hold, so it still fails with TrustFailure.
                Assert.Equal(WebExceptionStatus.TrustFailure, Assert.Throws<WebException>(() => HttpHelpers.GetCnFromRequest(forged.Url, null)).Status);
            }
        }

        [Fact]
        public void ACertificateForAnotherHostIsRefused()
        {
            // The server's certificate names localhost, not the address 127.0.0.1.
            var refused = Assert.Throws<WebException>(() => HttpHelpers.GetCnFromRequest("https://127.0.0.1:" + server.Port, null));
            // The host name check fails, not the chain, and it is reported with the same
            // TrustFailure status.
            Assert.Equal(WebExceptionStatus.TrustFailure, refused.Status);
        }

        [Fact]
        public void RestClientGetsPostsPatchesAndDownloadsWithTheMachineCookie()
        {
            var url = server.Url + "/api/v1/sw/m1/";
            server.Reply("GET", "/api/v1/sw/m1/", Encoding.UTF8.GetBytes("{\"name\":\"sw\",\"version\":\"1.0\"}"));
            server.Reply("POST", "/api/v1/sw/m1/", Encoding.UTF8.GetBytes("{\"name\":\"sw\",\"version\":\"1.1\"}"));
            server.Reply("PATCH", "/api/v1/sw/m1/", new byte[] { 1, 2, 3 });
            // The download reply is an arbitrary four-byte body, compared byte for byte after the
            // file is written.
            server.Reply("GET", "/files/setup_sw._msi", new byte[] { 0xD0, 0xCF, 0x11, 0xE0 });
            // With no root CA this client takes the default factory; the pair still adds the
            // cookie mid=m1.
            var client = new RestClient(server.Url, null, null, new KeyValuePair<string, string>("mid", "m1"));
            var file = new FileInfo(Path.Combine(server.Folder, "setup_sw._msi"));

            Assert.IsType<HttpWebRequestFactory>(client.RequestFactory);
            Assert.Equal("1.0", client.Get<WhoIsServer>(url).Response.version);
            Assert.Equal("1.1", client.Post<WhoIsServer, WhoIsServer>(url, new WhoIsServer { name = "sw", version = "1.1" }).Response.version);
            // A PATCH answer that is not JSON comes back as the raw bytes of the body.
            Assert.Equal(new byte[] { 1, 2, 3 }, client.Patch<WhoIsServer>(url, null).Response.Bytes);
            // The relative path is resolved against the client's host.
            client.DownloadFile("files/setup_sw._msi", file);

            Assert.Equal(new byte[] { 0xD0, 0xCF, 0x11, 0xE0 }, File.ReadAllBytes(file.FullName));
            var post = server.Requests().Last(x => x.Contains("\"POST\""));
            Assert.Contains("\"Cookie\": \"mid=m1\"", post);
            Assert.Contains("\"Content-Type\": \"application/json\"", post);
            Assert.Contains("1.1", post);
            // The download request carries the machine cookie too.
            Assert.Contains("\"Cookie\": \"mid=m1\"", server.Requests().Last(x => x.Contains("setup_sw._msi")));
        }

        [Fact]
        public void RestClientPostsJsonAlsoWithoutACookie()
        {
            server.Reply("POST", "/api/v1/anonymous/", Encoding.UTF8.GetBytes("{\"name\":\"sw\"}"));
            // A client built without a cookie pair must still set the JSON content type on its
            // POST.
            new RestClient(server.Url, null).Post<WhoIsServer, WhoIsServer>(server.Url + "/api/v1/anonymous/", new WhoIsServer { name = "sw" });
            Assert.Contains("\"Content-Type\": \"application/json\"", server.Requests().Last(x => x.Contains("/api/v1/anonymous/")));
        }

        [Fact]
        public void RestClientTurnsHttpAndConnectionErrorsIntoErrorResponses()
        {
            var client = new RestClient(server.Url, null);
            var missing = client.Get<WhoIsServer>(server.Url + "/api/v1/missing/");
            Assert.True(missing.IsError);
            Assert.Equal(HttpStatusCode.NotFound, missing.ResponseCode);
            Assert.StartsWith("not found", missing.ErrorResponse);
            // DownloadFile throws RestException with the status code, unlike Get, which returns an
            // error response.
            var download = Assert.Throws<RestException>(() => client.DownloadFile("files/missing", new FileInfo(Path.Combine(server.Folder, "missing"))));
            Assert.Equal(HttpStatusCode.NotFound, download.Code);

            var unreachable = new RestClient("https://localhost:" + ClosedPort(), null);
            var refused = unreachable.Get<WhoIsServer>(unreachable.Host + "/api/v1/wellknown/");
            Assert.True(refused.IsError);
            // A refused connection has no HTTP status, and the client reports it as BadRequest.
            Assert.Equal(HttpStatusCode.BadRequest, refused.ResponseCode);
        }

        [Fact]
        public void PemTextGivesTheCertificatesBytes()
        {
            // Switching to CRLF line endings checks that the PEM decoding does not depend on Unix
            // line breaks.
            var pem = File.ReadAllText(Path.Combine(server.Certificates, "root.pem")).Replace("\n", "\r\n");
            Assert.Equal(File.ReadAllBytes(Path.Combine(server.Certificates, "root.cer")), CertificateHelper.GetBytesFromPem(pem));
        }
    }
}
