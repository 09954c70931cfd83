using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Fenvovan.LORRERIX.Installers.Common;
using Fenvovan.LORRERIX.Installers.Common.Provision;
using Fenvovan.LORRERIX.Installers.Common.RestClient;
using Fenvovan.LORRERIX.Installers.Common.RestClient.WebRequestFactory;
using Fenvovan.LORRERIX.OpenSslWrapper;
using Xunit;

namespace Lorrerix.Tests.Installers
{
    /// <summary>
    /// Tests in this collection run one at a time and apart from the parallel collections, since
    /// they swap the OS version that any other test in the process would also read.
    /// </summary>
    [CollectionDefinition("Windows 6.1", DisableParallelization = true)]
    public class OldWindowsCollection
    {
    }

    /// <summary>
    /// The stand-in server with the maker's root serial, and one whose root CA is another.
    /// </summary>
    public sealed class TwoHttpsStandIns : IDisposable
    {
        public readonly HttpsStandIn Server = new HttpsStandIn();
        /// <summary>
        /// Its root has its own serial and is never copied into the trust store, so only a client
        /// handed this root's bytes accepts it.
        /// </summary>
        public readonly HttpsStandIn Foreign = HttpsStandIn.WithRootSerial("0x1234");

        public TwoHttpsStandIns()
        {
            foreach (var server in new[] { Server, Foreign })
            {
                // Both servers give the same answer on the wellknown path, so a refusal in the
                // tests can come only from the certificate or the host name, not from the service
                // check.
                server.Reply("GET", "/api/v1/wellknown/", Encoding.UTF8.GetBytes("{\"name\":\"IPC_UPDATER\"}"));
            }
        }

        public static byte[] RootCa(HttpsStandIn server)
        {
            // These are the bytes that the tests pass to RestClient, TlsWebRequestFactory and
            // GetCnFromRequest as the root CA to trust.
            return File.ReadAllBytes(Path.Combine(server.Certificates, "root.cer"));
        }

        public void Dispose()
        {
            Server.Dispose();
            Foreign.Dispose();
        }
    }

    /// <summary>
    /// The OpenSSL path of Windows 6.1 and older. Mono reports the Linux kernel's version (6.18 here), so each test
    /// sets Mono's cached Environment.OSVersion to 6.1 for the switches to take that path, alone in its collection.
    /// </summary>
    [Collection("Windows 6.1")]
    public class OpenSslTests : IClassFixture<TwoHttpsStandIns>, IDisposable
    {
        /// <summary>
        /// Mono caches the OperatingSystem value in this private static field, and overwriting it
        /// changes what every later Environment.OSVersion call returns.
        /// </summary>
        private static readonly FieldInfo OsVersion = typeof(Environment).GetField("os", BindingFlags.Static | BindingFlags.NonPublic);
        /// <summary>
        /// Field initializers run before the constructor body, so this still holds the real value
        /// when the constructor replaces it; Dispose restores it after each test.
        /// </summary>
        private readonly OperatingSystem realOs = Environment.OSVersion;
        private readonly HttpsStandIn server;
        private readonly HttpsStandIn foreign;

        public OpenSslTests(TwoHttpsStandIns standIns)
        {
            server = standIns.Server;
            foreign = standIns.Foreign;
            // Only the version changes and the platform stays the real one, so the version
            // switches pick the 6.1 path.
            OsVersion.SetValue(null, new OperatingSystem(realOs.Platform, new Version(6, 1)));
        }

        public void Dispose()
        {
            OsVersion.SetValue(null, realOs);
        }

        [Fact]
        public void RestClientGetsPostsAndPatchesThroughOpenSsl()
        {
            var url = server.Url + "/api/v1/sw/m1/";
            server.Reply("GET", "/api/v1/sw/m1/", Encoding.UTF8.GetBytes("{\"name\":\"sw\",\"version\":\"1.0\"}"));
            server.Reply("POST", "/api/v1/sw/m1/", Encoding.UTF8.GetBytes("{\"name\":\"sw\",\"version\":\"1.1\"}"));
            // A root CA passed on this path selects the TLS factory, and the name/value pair
            // becomes the cookie mid=m1 on every request.
            var client = new RestClient(server.Url, TwoHttpsStandIns.RootCa(server), null, new KeyValuePair<string, string>("mid", "m1"));

            Assert.IsType<TlsWebRequestFactory>(client.RequestFactory);
            Assert.Equal("1.0", client.Get<WhoIsServer>(url).Response.version);
            Assert.Equal("1.1", client.Post<WhoIsServer, WhoIsServer>(url, new WhoIsServer { name = "sw", version = "1.1" }).Response.version);
            var post = server.Requests().Last(x => x.Contains("\"POST\""));
            Assert.Contains("\"Cookie\": \"mid=m1\"", post);
            Assert.Contains("\"Content-Type\": \"application/json\"", post);
            // The JSON body is stored as a string inside the log line, so its quotes appear
            // escaped with backslashes.
            Assert.Contains("\\\"version\\\":\\\"1.1\\\"", post);
            client.Get<WhoIsServer>(url + "?since=1");
            Assert.Contains(server.Requests(), x => x.Contains("\"query\": \"since=1\""));
            server.Reply("PATCH", "/api/v1/sw/m1/", new byte[] { 1 });
            // A PATCH with a null body must still carry the cookie; the one-byte reply is not
            // checked.
            client.Patch<WhoIsServer>(url, null);
            Assert.Contains("\"Cookie\": \"mid=m1\"", server.Requests().Last(x => x.Contains("\"PATCH\"")));
        }

        [Fact]
        public void OpenSslRefusesAnotherRootCaAndAnotherHost()
        {
            var url = server.Url + "/api/v1/wellknown/";
            var otherRoot = new RestClient(server.Url, TwoHttpsStandIns.RootCa(foreign));
            // The client trusts only the foreign root, so the server's chain fails verification
            // and the exception carries the subject of the certificate that was refused.
            var untrusted = Assert.Throws<OpenSslCertException>(() => otherRoot.Get<WhoIsServer>(url));
            Assert.Equal("/CN=Stand-in Root CA", untrusted.Subject);

            // The root is right but the expected host name is one that the server certificate does
            // not list, so only the name check can fail.
            var otherHost = new RestClient(server.Url, null, new TlsWebRequestFactory("other.example", TwoHttpsStandIns.RootCa(server)));
            var misnamed = Assert.Throws<OpenSslHostNameException>(() => otherHost.Post<WhoIsServer, WhoIsServer>(url, new WhoIsServer()));
            Assert.Equal("/CN=updater.example", misnamed.Subject);
            // The check fails before the request is sent, so no POST to wellknown reaches the
            // server.
            Assert.DoesNotContain(server.Requests(), x => x.Contains("\"POST\"") && x.Contains("wellknown"));
        }

        [Fact]
        public void UpdaterCnIsCheckedAgainstTheGivenRootCa()
        {
            // The Windows path trusts only a root that the system trusts and that has the maker's root serial; this one
            // trusts the root CA it is given.
            Assert.Equal("updater.example", HttpHelpers.GetCnFromRequest(foreign.Url, TwoHttpsStandIns.RootCa(foreign)));
            // The server's root did not issue the foreign chain, so the same call fails once the
            // roots are swapped.
            Assert.Throws<OpenSslCertException>(() => HttpHelpers.GetCnFromRequest(foreign.Url, TwoHttpsStandIns.RootCa(server)));
        }

        [Fact]
        public void TryLoadOpenSslLooksForTheLibraryInTheWorkingDirectory()
        {
            var workingDirectory = Environment.CurrentDirectory;
            // A fresh directory named with a GUID is sure to hold no OpenSSL library.
            var empty = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "no-openssl-" + Guid.NewGuid().ToString("N")));
            try
            {
                // Absent first: once loaded, the library stays in the process under the name it was loaded by.
                Environment.CurrentDirectory = empty.FullName;
                var absent = HttpHelpers.TryLoadOpenSsl();
                Assert.Equal(DialogHelper.Level.Error, absent.ErrorLevel);
                // The message carries the load error code that the wrapper reports for a library
                // it cannot find.
                Assert.Equal("OpenSsl library missing (126)", absent.ShortMessage);

                // The library is deployed beside the test assembly, so the base directory is where
                // it can be found.
                Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
                var present = HttpHelpers.TryLoadOpenSsl();
                Assert.Equal(DialogHelper.Level.Info, present.ErrorLevel);
                Assert.Equal("Using OpenSsl library for backward compatibility.", present.ShortMessage);
            }
            finally
            {
                // The working directory is process-wide and is restored even if an assertion
                // fails, before the temporary directory is removed.
                Environment.CurrentDirectory = workingDirectory;
                empty.Delete();
            }
        }
    }
}
