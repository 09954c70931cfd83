/*
 * Runs the service end to end through ServiceRun and checks what it leaves behind. Each test
 * builds a ServiceRun in a using block, may adjust its configuration through the constructor
 * callback, and starts it. It then checks the text log, the Status() reply and the messages Of
 * returns under names such as measurement or ipc_error. PLC values are driven with Plc.Set
 * assignments, and ServiceRun.WaitFor polls until an asynchronous result appears before the
 * assertions read it. The last test checks FileLogger alone.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Fenvovan.LORRERIX.DataAcquiring;
using Fenvovan.LORRERIX.DataAcquiring.Config;
using Fenvovan.LORRERIX.WelraTo;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Lorrerix.Tests.WelraTo
{
    /// <summary>
    /// The service under mono-service on the PLC stand-in and the broker on localhost.
    /// </summary>
    [Collection("PLC")]
    public class ServiceTests
    {
        /// <summary>
        /// Start-up step texts are matched verbatim against the log, so changing any logged text in
        /// the service means changing it here too.
        /// </summary>
        private static readonly string[] InitSteps = { "Loading LORRERIX configuration.", "Creating helper services", "Creating alarm checkers.",
            "Creating lookup for idle reasons.", "Creating event client.", "Creating PLC objects.", "Stating background thread for reading data",
            "Creating LORRERIX monitoring components.", "Creating service for communication with HMI and Diagnostics tool.",
            "Starting to refresh status sent to HMI.", "Initialization done" };
        /// <summary>
        /// Each release step is logged once per release, whether the release comes from a restart
        /// or a stop.
        /// </summary>
        private static readonly string[] ReleaseSteps = { "Releasing Status service.", "Closing connection to ADS service.",
            "Releasing idle reason updating service.", "Closing connection to EventDb.sdf.", "Closing connection to RabbitMq.",
            "Closing connection with HMI integration." };

        /// <summary>
        /// Splits the log on '\n' and counts the lines that end with "Message " plus the text, so
        /// only Message-level entries count; for example, every start adds one line ending "Message
        /// Initialization done".
        /// </summary>
        private static int Count(string log, string line) => log.Split('\n').Count(x => x.EndsWith("Message " + line));

        [Fact]
        public void StartRestartAndStopBuildAndReleaseEveryComponent()
        {
            // The empty callback keeps the default configuration.
            using (var service = new ServiceRun(x => { }))
            {
                service.Start();
                Assert.All(InitSteps, x => Assert.Equal(1, Count(service.Log, x)));
                Assert.True((bool)service.Status()["AdsActive"]);

                // Answered before the restart closes the server.
                Assert.Equal("Ok", service.Post("Restart"));
                // The restart runs after its reply, so the test polls for the second completed
                // initialization instead of asserting at once.
                ServiceRun.WaitFor(() => Count(service.Log, "Initialization done") == 2);
                // Release counts of one and init counts of two show that the restart tore down
                // every component before building it again.
                Assert.All(ReleaseSteps, x => Assert.Equal(1, Count(service.Log, x)));
                Assert.All(InitSteps, x => Assert.Equal(2, Count(service.Log, x)));
                Assert.True((bool)service.Status()["AdsActive"]);

                service.Stop();
                Assert.Contains("Message OnStop", service.Log);
                // Stop adds the second release of each component.
                Assert.All(ReleaseSteps, x => Assert.Equal(2, Count(service.Log, x)));
            }
        }

        [Fact]
        public void AFailedStartReleasesWhatItBuilt()
        {
            using (var service = new ServiceRun(x => { }))
            {
                // The control port taken fails the start after the PLC loop, the broker and the event client run.
                var taken = new TcpListener(IPAddress.Any, 8765);
                // The listener holds port 8765 on all addresses before Start, so the service's own
                // bind fails; Start is given the text expected from that failure.
                taken.Start();
                try
                {
                    service.Start("Address already in use");
                }
                finally
                {
                    // The finally block frees the port even if Start throws.
                    taken.Stop();
                }
                // Nothing it built runs on in the process mono-service keeps.
                Thread.Sleep(1000);
                var sent = service.Of("measurement").Count;
                Thread.Sleep(1500);
                // An unchanged measurement count across 1.5 seconds shows the read loop no longer
                // sends.
                Assert.Equal(sent, service.Of("measurement").Count);
            }
        }

        [Fact]
        public void PlcValuesComeOutAsMeasurements()
        {
            using (var service = new ServiceRun(x => { }))
            {
                // Commission.xml is written before Start, so 4711 shows up as MachineId in the
                // check further down.
                File.WriteAllText(Path.Combine(service.Folder, "Config", "Commission.xml"), "<commission><commission-number>4711</commission-number></commission>");
                service.Start();
                // Waiting for the first measurement makes sure the following changes are seen as
                // changes from a running loop.
                ServiceRun.WaitFor(() => service.Of("measurement").Any());
                service.Plc.Set(".PDC_READ.nOpMode=2", ".PDC_READ.sFilename=PART_7.CNC", ".PDC_READ.nPiercePoints=5", ".PDC_READ.lrCuttingLength=12.5");
                ServiceRun.WaitFor(() => service.Of("measurement").Any(x => (string)x["Data"]["Filename"] == "PART_7.CNC"));
                service.Plc.Set(".PDC_READ.nPiercePoints=8", ".PDC_READ.lrCuttingLength=20");
                // The deltas add up to the latest value, for example 5 and then 3 more, so a sum
                // of 8 means both changes were reported.
                ServiceRun.WaitFor(() => service.Of("measurement").Sum(x => (int)x["Data"]["PiercePointsDelta"]) == 8);

                var measurements = service.Of("measurement");
                var changed = measurements.First(x => (string)x["Data"]["Filename"] == "PART_7.CNC");
                Assert.Equal(2, (int)changed["Data"]["OpMode"]);
                Assert.Equal(20.0, measurements.Sum(x => (double)x["Data"]["CuttingLengthDelta"]), 6);
                // Message ids run 1, 2, 3 and so on with no gap or repeat, in the order Of returns
                // them.
                Assert.Equal(Enumerable.Range(1, measurements.Count), measurements.Select(x => (int)x["MessageId"]));
                Assert.Equal(new[] { "4711", Environment.MachineName }, new[] { (string)changed["MachineId"], (string)changed["ComputerName"] });
            }
        }

        [Fact]
        public void MonitoringAtStartAndEveryInterval()
        {
            // A one-second interval brings two periodic messages within a few seconds.
            using (var service = new ServiceRun(x => x.DataSendingIntervalInSeconds = 1))
            {
                service.Start();
                ServiceRun.WaitFor(() => service.Of("ipc_monitoring").Count(x => (string)x["MessageType"] == "Periodic") == 2);
                var monitoring = service.Of("ipc_monitoring");
                // The restart message sent at start comes before the periodic ones.
                Assert.Equal(new[] { "ServiceRestart", "Periodic", "Periodic" }, monitoring.Take(3).Select(x => (string)x["MessageType"]));
                // The gap between periodic messages must stay between 0.5 and 2 seconds around the
                // one-second interval.
                Assert.InRange(((DateTime)monitoring[2]["Timestamp"] - (DateTime)monitoring[1]["Timestamp"]).TotalSeconds, 0.5, 2.0);
                Assert.Equal(new[] { 1, 4, 2 }, monitoring[0]["Version"].Select(x => (int)x));
                Assert.True((bool)monitoring[2]["Data"]["DeviceStatus"]["AdsActive"]);
                Assert.Equal(JTokenType.Array, monitoring[0]["MachineAssemblyInfo"].Type);
            }
        }

        [Fact]
        public void ErrorsReachTheLogAndIpcError()
        {
            using (var service = new ServiceRun(x => { }))
            {
                service.Start();
                // A message code the counters' stop-class table does not hold fails every step.
                service.Plc.Set(".PDC_READ.aMessages[10].bValid=TRUE", ".PDC_READ.aMessages[10].nId=2500", ".PDC_READ.aMessages[10].nLevel=2");
                ServiceRun.WaitFor(() => service.Of("ipc_error").Any(x => ((string)x["Text"]).Contains("Value: 2500")));
                Assert.Contains("Error System.Exception: Property: id", service.Log);
                // The text is split on tabs; the entries after the first one hold the bracketed
                // level and machine name.
                var error = ((string)service.Of("ipc_error").First(x => ((string)x["Text"]).Contains("Value: 2500"))["Text"]).Split('\t');
                Assert.Equal(new[] { "[Error]", "[" + Environment.MachineName + "]" }, error.Skip(1).Take(2));
                // Start-up errors went the same ways.
                Assert.Contains("Fatal Events db does not exist", service.Log);
                // The fatal error from start-up also reaches ipc_error, ending with level, machine
                // name and message.
                Assert.Contains(service.Of("ipc_error"), x => ((string)x["Text"]).EndsWith("[Fatal]\t[" + Environment.MachineName + "]\tEvents db does not exist"));
            }
        }

        [Fact]
        public void DiskSpaceAlarmStopsThePlcLoop()
        {
            // A threshold of int.MaxValue megabytes is above any free space, so the alarm fires on
            // its first check; Single needs exactly one configured alarm.
            using (var service = new ServiceRun(x => ((DiskAlarm)x.Alarms.Single()).MbsOfFreeSpace = int.MaxValue))
            {
                service.Start();
                // AdsActive turning false shows that the PLC loop stopped.
                ServiceRun.WaitFor(() => !(bool)service.Status()["AdsActive"]);
                Assert.Contains("Fatal Disk [", service.Log);
                Assert.Contains("Error Alarm was invoked", service.Log);
                // The client publishes in its own thread, so the message may come after the loop stopped.
                ServiceRun.WaitFor(() => service.Of("ipc_error").Any(x => ((string)x["Text"]).Contains("Alarm was invoked")));
            }
        }

        [Fact]
        public void FileLoggerTakesEntriesOfSeveralThreadsAtOnce()
        {
            // The service's log is written by Init and the read loop at the same time.
            var file = Path.GetTempFileName();
            var logger = new FileLogger(file);
            // 400 entries are written from parallel threads at once.
            Parallel.For(0, 400, i => logger.Log("entry " + i, ErrorLevel.Message));
            // Expects 401 lines, the 400 entries plus one more line, so any lost or merged line
            // changes the count.
            Assert.Equal(401, File.ReadAllLines(file).Length);
            File.Delete(file);
        }
    }
}
