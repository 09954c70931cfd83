/*
 * Runs the service in MIC mode and checks what it sends to the cloud. MicService prepares each run
 * in a set order. First comes the machine certificate, because the HTTPS server Cloud takes
 * machine.pem as its client CA, and Cloud's root certificate is then trusted in a temporary HOME.
 * Next the ServiceRun folder gets the PFX, the RabbitSettings that point at it and a commission
 * file. Last come the HOME and proxy variables, which only apply to processes started afterwards.
 * The tests cover the cloud messages, the metrics report, a missing certificate, and a broker
 * change made through HelperServices.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Text;
using Fenvovan.Hmi.Logic.EventDatabase;
using Fenvovan.LORRERIX.DataAcquiring.Config;
using Fenvovan.LORRERIX.Rabbit;
using Fenvovan.LORRERIX.WelraTo;
using Lorrerix.Tests.DataAcquiring;
using Lorrerix.Tests.Installers;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Lorrerix.Tests.WelraTo
{
    /// <summary>
    /// The service in MIC mode: MicSettings and a machine certificate made for the run in RabbitSettings, the broker as
    /// data.localhost (a name of this machine, so the report goes to provisioning.localhost), the report server the
    /// HTTPS stand-in, reached through the proxy setting (http_proxy) and trusted from the service's own HOME.
    /// </summary>
    public sealed class MicService : IDisposable
    {
        /// <summary>
        /// Eight hex digits of a new GUID make the CN, and with it the routing keys, differ on each
        /// run.
        /// </summary>
        public readonly string Cn = "GC-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        public readonly string Home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mic-" + Guid.NewGuid().ToString("N"))).FullName;
        public readonly HttpsStandIn Cloud;
        public readonly ServiceRun Service;

        public MicService(Action<ProgramSettings> settings)
        {
            // The certificate is made before Cloud, which reads machine.pem from Home as its
            // client CA.
            var pfx = MachineCertificate(Home, Cn);
            Cloud = HttpsStandIn.WithClientCa(Path.Combine(Home, "machine.pem"));
            Cloud.Reply("POST", "/support/api/v1/input/", Encoding.UTF8.GetBytes("{}"));
            // With HOME set to Home, cert-sync --user puts Cloud's root certificate into that
            // home's store, which the service sees through the same HOME set below.
            Programs.Run("cert-sync", new[] { "--user", Path.Combine(Cloud.Certificates, "root.pem") }, null, new Dictionary<string, string> { { "HOME", Home } });
            // In a topic exchange '#' matches any further words, so this binds every key that
            // starts with the CN's base64 instead of the default RoutingKeys.
            Service = new ServiceRun(settings, CnBase64 + ".#");
            File.Copy(pfx, Path.Combine(Service.Folder, "Config", "machine.pfx"));
            // The settings name the PFX by its path relative to the service folder.
            WriteSettings(Path.Combine(Service.Folder, "Config", "RabbitSettings.xml"), "Config/machine.pfx");
            // 4711 is what the tests expect as MachineId and as commission_number.
            File.WriteAllText(Path.Combine(Service.Folder, "Config", "Commission.xml"), "<commission><commission-number>4711</commission-number></commission>");
            // ServiceRun.Run copies Variables into each process it starts, so these take effect at
            // Start.
            Service.Variables["HOME"] = Home;
            Service.Variables["http_proxy"] = "http://localhost:" + Cloud.Port;
        }

        public string CnBase64 => Convert.ToBase64String(Encoding.UTF8.GetBytes(Cn));

        /// <summary>
        /// Keys are the CN's base64, a dot and the kind; for example, Of("event") reads the key
        /// "&lt;base64&gt;.event".
        /// </summary>
        public List<JObject> Of(string kind) => Service.Of(CnBase64 + "." + kind);

        /// <summary>A self-signed certificate for the CN (machine.pem) and its PKCS#12 file as Mono reads it.</summary>
        public static string MachineCertificate(string folder, string cn)
        {
            var key = Path.Combine(folder, "machine.key");
            var pem = Path.Combine(folder, "machine.pem");
            var pfx = Path.Combine(folder, "machine.pfx");
            // This makes a self-signed RSA 2048 certificate valid for two days, with its key
            // unencrypted (-nodes).
            Programs.Run("openssl", new[] { "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-keyout", key, "-out", pem, "-days", "2", "-subj", "/CN=" + cn });
            // The PFX has an empty password and uses openssl's -legacy encryption.
            Programs.Run("openssl", new[] { "pkcs12", "-export", "-legacy", "-passout", "pass:", "-in", pem, "-inkey", key, "-out", pfx });
            return pfx;
        }

        public static void WriteSettings(string file, string certificate)
        {
            // An existing file, such as the one ServiceRun copied, keeps its other values, and a
            // missing file gets these defaults. Either way, the host, certificate and MicSettings
            // are overwritten below.
            var rabbit = File.Exists(file) ? RabbitSettings.Deserialize(file) : new RabbitSettings { UserName = "lorrerix", Password = "lorrerix", VirtualHost = "/", ReconnectTimeout = 2000, TimeBetweenSends = 100, Enabled = true };
            rabbit.HostName = "data.localhost";
            rabbit.CertificateFile = certificate;
            // UtilPeriod 1 is checked again after a broker change.
            rabbit.MicSettings = new MicSettings { UtilPeriod = 1 };
            rabbit.Serialize(file);
        }

        public void Dispose()
        {
            // The service is stopped first, before the Cloud and Home it was set up to use are
            // removed.
            Service.Dispose();
            Cloud.Dispose();
            Directory.Delete(Home, true);
        }
    }

    [Collection("PLC")]
    public class MicModeTests
    {
        /// <summary>
        /// Counts the rows left in the Events table; the first test waits for this count to reach
        /// zero.
        /// </summary>
        private static int Events(string file)
        {
            using (var connection = new SqlCeConnection("Data Source=" + file))
            using (var command = new SqlCeCommand { Connection = connection, CommandText = "SELECT COUNT(*) FROM [Events]" })
            {
                connection.Open();
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        [Fact]
        public void MeasurementsEventsAndMonitoringComeOutAsCloudMessages()
        {
            using (var mic = new MicService(x => { }))
            {
                // The HMI's events wait in its database (the shipped schema) and are forwarded one a second from the start.
                var file = Path.Combine(mic.Service.Folder, @"C:\Fenvovan\Bde\Events.sdf");
                // Events.sql from Plc.Output gives the new database file its schema.
                using (var connection = new SqlCeConnection("Data Source=" + file))
                using (var command = new SqlCeCommand { Connection = connection, CommandText = File.ReadAllText(Path.Combine(Plc.Output, "Events.sql")) })
                {
                    connection.Open();
                    command.ExecuteNonQuery();
                }
                using (var database = new Fenvovan.Hmi.Logic.EventDatabase.EventDatabase(file))
                using (var events = new Event(database.Connection))
                {
                    foreach (var e in new[] { Tuple.Create(TypeOfEvent.HmiStarted, "{\"Comment\":\"boot\"}"), Tuple.Create(TypeOfEvent.OperatorLoggedIn, "{\"Operator\":\"operator1\"}"),
                        Tuple.Create(TypeOfEvent.PartProgramLoaded, "{\"Filename\":\"PART_7.CNC\",\"MetaLines\":[]}"),
                        Tuple.Create(TypeOfEvent.IdleTimeCaptured, "{\"EndTimeStamp\":\"\\/Date(1797229914284)\\/\",\"ReasonId\":3,\"StartTimeStamp\":\"\\/Date(1797229614284)\\/\"}") })
                    {
                        var record = (EventRecord)EventRecord.NewEventRecord(e.Item1);
                        record.Target = "";
                        record.Payload.Add(e.Item2);
                        // Write reports success as a bool, which is asserted for every record.
                        Assert.True(events.Write(record));
                    }
                }

                File.WriteAllText(Path.Combine(mic.Service.Folder, @"C:\Fenvovan\Hmi\Web\cfg\GlobalReporterIdleReasons.xml"),
                    "<global-reporter-idle-reasons><reason id=\"3\">waiting for material</reason></global-reporter-idle-reasons>");
                mic.Service.Start();
                // This wait relies on forwarded rows leaving the table.
                ServiceRun.WaitFor(() => Events(file) == 0);
                // The idle event goes out with the reason's text from the HMI's file.
                ServiceRun.WaitFor(() => mic.Of("event_idlereason").Any());
                // ReasonId 3 from the payload is read back as the string "3" from
                // Data.IdleReasonId, next to the text from the XML.
                Assert.Equal(new[] { "waiting for material", "3" }, new[] { "IdleReason", "IdleReasonId" }.Select(x => (string)mic.Of("event_idlereason")[0]["Data"][x]));
                // Setting these PLC variables starts a cycle with PART_7.CNC, which must show up
                // as PartProgram.Filename in a monitoring message.
                mic.Service.Plc.Set(".PDC_READ.nProcess=2", ".PDC_READ.sFilename=PART_7.CNC", ".PDC_READ.bCycleStart=TRUE", ".PDC_READ.bProgramInProgress=TRUE");
                ServiceRun.WaitFor(() => mic.Of("monitoring").Any(x => (string)x["PartProgram"]["Filename"] == "PART_7.CNC"));
                // A valid message in slot 5 with id 16 must give an error message; its Code is
                // checked as 16 below.
                mic.Service.Plc.Set(".PDC_READ.aMessages[5].nId=16", ".PDC_READ.aMessages[5].nLevel=2", ".PDC_READ.aMessages[5].bValid=TRUE");
                ServiceRun.WaitFor(() => mic.Of("error").Any());
                // Clearing bValid and ending the program must give the error's END state and a job
                // that is no longer IN_PROGRESS; the wait needs both.
                mic.Service.Plc.Set(".PDC_READ.aMessages[5].bValid=FALSE", ".PDC_READ.bProgramInProgress=FALSE", ".PDC_READ.bProgramEnd=TRUE");
                ServiceRun.WaitFor(() => mic.Of("job").Any(x => (string)x["Status"] != "IN_PROGRESS") && mic.Of("error").Count == 2);

                // The first machine_monitoring message reports the restart, with the commission
                // number and the version of the assembly that holds HelperServices.
                var restart = mic.Of("machine_monitoring").First();
                Assert.Equal(new[] { "restart", "4711", typeof(HelperServices).Assembly.GetName().Version.ToString() }, new[] { "Type", "MachineId", "Version" }.Select(x => (string)restart[x]));
                Assert.Equal(new[] { "START", "END" }, mic.Of("error").Select(x => (string)x["State"]));
                Assert.Equal(16, (int)mic.Of("error")[0]["Error"]["Code"]);
                // The operator's login (an event) names the operator of the job and of the machine states.
                var job = mic.Of("job").Last();
                Assert.Equal(new[] { "cutting_job", "COMPLETED", "operator1" }, new[] { job["MessageType"], job["Status"], job["Operator"]["Name"] }.Select(x => (string)x));
                // SelectToken gives null where a monitoring message has no Operator, so such
                // messages simply don't match.
                Assert.Contains(mic.Of("monitoring"), x => (string)x["MessageType"] == "machine_status" && (string)x.SelectToken("Operator.Name") == "operator1");
                Assert.Contains(mic.Of("utilization"), x => (string)x["MessageType"] == "machine_utilization");
                // No event, no log line (ipc_error) failed on its way.
                Assert.DoesNotContain("Exception", mic.Service.Log);
                Assert.DoesNotContain("Can not send", mic.Service.Log);
            }
        }

        [Fact]
        public void MetricsReportGoesToTheProvisioningHostWithTheMachineCertificate()
        {
            using (var mic = new MicService(x => { }))
            {
                mic.Service.Start();
                // Waits for any request to reach Cloud; the Single below also fails if more than
                // one arrived.
                ServiceRun.WaitFor(() => mic.Cloud.Requests().Any());

                var request = JObject.Parse(mic.Cloud.Requests().Single());
                // The Host header is provisioning.localhost although the settings name
                // data.localhost, and client is the CN of the certificate the service presented.
                Assert.Equal(new[] { "POST", "/support/api/v1/input/", "provisioning.localhost", mic.Cn }, new[] { request["method"], request["path"], request["headers"]["Host"], request["client"] }.Select(x => (string)x));
                // The body is parsed again as JSON; payload.tcc is keyed by the commission number.
                var report = JObject.Parse((string)request["body"]);
                Assert.Equal("globalcontroller.mic.status", (string)report["type"]);
                Assert.Equal(mic.Cn, (string)report["timestamp"][0]["source"]["name"]);
                Assert.Equal("4711", (string)report["payload"]["mic"]["commission_number"]);
                Assert.NotNull(report["payload"]["tcc"]["4711"]["interval_data"]["send_statistics"]);
            }
        }

        [Fact]
        public void WithoutTheMachineCertificateNothingIsSentAndNothingFails()
        {
            var file = Path.Combine(Path.GetTempPath(), "mic-" + Guid.NewGuid().ToString("N") + ".xml");
            // The settings name a certificate file that does not exist, and no service is started:
            // HelperServices is built directly in the test.
            MicService.WriteSettings(file, "missing.pfx");
            var logger = new ListLogger();
            using (var helper = new HelperServices(file, logger))
            {
                // Without the certificate, the message client is one whose IsFake is true, and
                // ClearData must still run without throwing.
                Assert.True(helper.MessageClient.IsFake);
                helper.ClearData();
            }
            // The failure is logged as this error line.
            Assert.Contains(logger.Lines, x => x.StartsWith("Error Cannot load MicToCloudDispacther."));
            File.Delete(file);
        }

        [Fact]
        public void ABrokerChangeKeepsTheCloudModeAndItsSettings()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mic-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                var file = Path.Combine(folder, "RabbitSettings.xml");
                // A real certificate is made here, so HelperServices starts with the MIC client.
                var pfx = MicService.MachineCertificate(folder, "GC-swap");
                MicService.WriteSettings(file, pfx);
                using (var helper = new HelperServices(file, new ListLogger()))
                {
                    Assert.IsType<MicToCloudDispacther>(helper.MessageClient);
                    // The call must return a client that is connected to localhost.
                    Assert.True(helper.ExchangeMessageClient("localhost", false, true).Connected);

                    Assert.IsType<MicToCloudDispacther>(helper.MessageClient);
                    var saved = RabbitSettings.Deserialize(file);
                    // The saved settings keep the new host, the same certificate path and
                    // UtilPeriod 1, so the MIC settings survive the change.
                    Assert.Equal(new object[] { "localhost", pfx, 1 }, new object[] { saved.HostName, saved.CertificateFile, saved.MicSettings?.UtilPeriod });
                }
            }
            finally
            {
                // Removes the certificate files and the settings even when an assertion failed.
                Directory.Delete(folder, true);
            }
        }
    }
}
