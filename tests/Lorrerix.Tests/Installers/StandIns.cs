using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Lorrerix.Tests.Installers
{
    /// <summary>
    /// The HTTPS stand-in (stubs/HttpsStandIn) on a free port, with a root certificate and a server certificate for
    /// updater.example, localhost and the provisioning hosts. The stand-ins running at a time share one root with the
    /// maker's root serial, trusted in the user's Mono certificate store (the file that Mono's TLS looks up by the
    /// root's subject hash) until the last of them stops; a root that WithRootSerial makes is the stand-in's own and
    /// not trusted.
    /// </summary>
    public sealed class HttpsStandIn : IDisposable
    {
        private static readonly string Scripts = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HttpsStandIn");
        private static readonly object Trusted = new object();
        private static int trustedStandIns;
        private static string trustedCertificates;
        private static string trustedRoot;
        private readonly Process process;

        public readonly string Folder = Path.Combine(Path.GetTempPath(), "https-" + Guid.NewGuid().ToString("N"));
        public readonly int Port;
        public readonly string Certificates;

        public HttpsStandIn()
            : this(null)
        {
        }

        /// <param name="rootSerial">the serial of the untrusted root, e.g. 0x1234 (not the maker's) or the maker's</param>
        public static HttpsStandIn WithRootSerial(string rootSerial)
        {
            return new HttpsStandIn(rootSerial);
        }

        /// <param name="clientCa">a PEM file: the stand-in asks for a client certificate it issued and records its CN</param>
        public static HttpsStandIn WithClientCa(string clientCa)
        {
            return new HttpsStandIn(null, clientCa);
        }

        private HttpsStandIn(string rootSerial, string clientCa = null)
        {
            Certificates = rootSerial == null ? TrustRoot() : MakeCertificates(Path.Combine(Folder, "certs"), rootSerial);
            Directory.CreateDirectory(Path.Combine(Folder, "data"));
            process = Process.Start(new ProcessStartInfo("python3", string.Join(" ", Path.Combine(Scripts, "https_standin.py"),
                "--data", Path.Combine(Folder, "data"), "--cert", Path.Combine(Certificates, "chain.pem"), "--key", Path.Combine(Certificates, "server.key"))
                + (clientCa == null ? "" : " --client-ca " + clientCa))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            Port = int.Parse(process.StandardOutput.ReadLine().Split(' ').Last());
        }

        private static string MakeCertificates(string folder, string rootSerial)
        {
            Programs.Run("sh", new[] { Path.Combine(Scripts, "make-certs.sh"), folder, "updater.example", "localhost",
                "provisioning.production.example", "provisioning.staging.example", "provisioning.localhost" }, null,
                new Dictionary<string, string> { { "ROOT_SERIAL", rootSerial ?? "0xD32E4FEEF4A2B093" } });
            return folder;
        }

        /// <summary>The trusted root's certificates, made and trusted when the first stand-in that uses them starts.</summary>
        private static string TrustRoot()
        {
            lock (Trusted)
            {
                if (trustedStandIns++ == 0)
                {
                    trustedCertificates = MakeCertificates(Path.Combine(Path.GetTempPath(), "https-root-" + Guid.NewGuid().ToString("N")), null);
                    var root = Path.Combine(trustedCertificates, "root.pem");
                    var store = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "new-certs", "Trust"));
                    trustedRoot = Path.Combine(store.FullName, Programs.Run("openssl", new[] { "x509", "-noout", "-subject_hash", "-in", root }).Trim() + ".0");
                    File.Copy(root, trustedRoot, true);
                }
                return trustedCertificates;
            }
        }

        public string Url => "https://localhost:" + Port;

        /// <summary>The reply to method on path (an absolute path as the client asks it).</summary>
        public void Reply(string method, string path, byte[] body)
        {
            var folder = Path.Combine(Folder, "data", path.Trim('/'));
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, method), body);
        }

        /// <summary>The requests received so far, one JSON line each.</summary>
        public string[] Requests()
        {
            var log = Path.Combine(Folder, "data", "requests.jsonl");
            return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
            Directory.Delete(Folder, true);
            lock (Trusted)
            {
                if (Certificates == trustedCertificates && --trustedStandIns == 0)
                {
                    File.Delete(trustedRoot);
                    Directory.Delete(trustedCertificates, true);
                }
            }
        }
    }

    /// <summary>
    /// An NTP server on a loopback address that answers every query with this machine's time moved by a shift.
    /// </summary>
    public sealed class ShiftedNtpServer : IDisposable
    {
        private readonly UdpClient udp;
        private readonly Task answers;

        public ShiftedNtpServer(string address, TimeSpan shift)
        {
            udp = new UdpClient(new IPEndPoint(IPAddress.Parse(address), 123));
            // A thread of its own: queued on the pool, busy with the other tests at the start of a run, the answers
            // came after the client's one-second timeout.
            answers = Task.Factory.StartNew(() =>
            {
                try
                {
                    while (true)
                    {
                        var client = new IPEndPoint(IPAddress.Any, 0);
                        udp.Receive(ref client);
                        var reply = new byte[48];
                        reply[0] = 0x1C;
                        reply[1] = 2;
                        var time = (DateTime.UtcNow + shift - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                        Enumerable.Reverse(BitConverter.GetBytes((uint)time)).ToArray().CopyTo(reply, 40);
                        Enumerable.Reverse(BitConverter.GetBytes((uint)((time - Math.Floor(time)) * 4294967296.0))).ToArray().CopyTo(reply, 44);
                        udp.Send(reply, reply.Length, client);
                    }
                }
                catch (Exception)
                {
                    // closed
                }
            }, TaskCreationOptions.LongRunning);
        }

        public void Dispose()
        {
            udp.Close();
            answers.Wait();
        }
    }

    /// <summary>
    /// Runs a program and returns what it printed; Example runs the Examples program beside the tests under Mono.
    /// </summary>
    public static class Programs
    {
        public static string Example(string workingDirectory, IDictionary<string, string> environment, params string[] args)
        {
            var examples = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Examples.exe");
            return Run("mono", new[] { examples }.Concat(args), workingDirectory, environment);
        }

        public static string Run(string program, IEnumerable<string> args, string workingDirectory = null, IDictionary<string, string> environment = null)
        {
            var start = new ProcessStartInfo(program, string.Join(" ", args.Select(x => "\"" + x + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = workingDirectory ?? AppDomain.CurrentDomain.BaseDirectory
            };
            foreach (var pair in environment ?? new Dictionary<string, string>())
            {
                start.EnvironmentVariables[pair.Key] = pair.Value;
            }
            using (var process = Process.Start(start))
            {
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}
