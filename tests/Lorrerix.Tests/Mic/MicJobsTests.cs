using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Fenvovan.LORRERIX.Installers.Common;
using Fenvovan.LORRERIX.Mic;
using Fenvovan.LORRERIX.Mic.Processors;
using Fenvovan.LORRERIX.Mic.Services;
using Lorrerix.Tests.Installers;
using Newtonsoft.Json.Linq;
using Xunit;
using static Lorrerix.Tests.Mic.MicRun;

namespace Lorrerix.Tests.Mic
{
    public class MicJobsTests
    {
        /// <summary>
        /// Formats a message's states as StatusType:Duration pairs in order, for example
        /// IDLE:30,CUTTING:30.
        /// </summary>
        private static string States(JToken message) =>
            string.Join(",", message["States"].Select(x => x["Status"]["StatusType"] + ":" + x["Duration"]));

        [Fact]
        public void MeasurementsBecomeErrorUtilizationJobAndMonitoringMessages()
        {
            using (var mic = new MicRun())
            {
                // The login comes before the first measurement, so both the monitoring message and
                // the job name the operator.
                mic.Event("OperatorLoggedIn", "'Operator':'anna'", created: T(-60));
                // Five measurements of 30 s each cover 0 to 150 s; the fourth carries an error
                // code and the fifth ends the program, which closes the job.
                mic.Measure(1, 0, 30, Idle);
                mic.Measure(2, 30, 30, Cut + ",'Filename':'plate1.cnc','PlasmaCurrent':130,'CuttingLengthDelta':10.0,'PiercePointsDelta':1");
                mic.Measure(3, 60, 30, Cut + ",'Filename':'plate1.cnc','PlasmaCurrent':120,'CuttingLengthDelta':12.0,'PiercePointsDelta':2");
                mic.Measure(4, 90, 30, Cut + ",'Filename':'plate1.cnc','CuttingLengthDelta':11.0", "[{'Code':120,'Class':4,'s0':'collision'}]");
                mic.Measure(5, 120, 30, Idle + ",'ProgramEnd':true");

                // Monitoring: one interval per state, START when it opens, END when the next state comes.
                var monitoring = mic.Of("monitoring");
                // Idle runs 0 to 30 s, cutting runs 30 to 90 s (measurements two and three merge
                // into one interval), the error runs 90 to 120 s, and idle is still open from 120
                // s.
                Assert.Equal("IDLE START,IDLE END,WORKING START,WORKING END,ERROR START,ERROR END,IDLE START",
                    string.Join(",", monitoring.Select(x => x["MachineStatus"] + " " + x["State"])));
                // The END message keeps the EventId of its START and covers 30 to 90 s: 60 s, and
                // a cutting length of 10 + 12 = 22, because the 11 of the fourth measurement falls
                // in the error interval.
                var working = monitoring[3];
                Assert.Equal((string)monitoring[2]["EventId"], (string)working["EventId"]);
                Assert.Equal(T0.AddSeconds(30), (DateTime)working["EventTimestampStart"]);
                Assert.Equal(T0.AddSeconds(90), (DateTime)working["TimestampCurrent"]);
                Assert.Equal(60.0, (double)working["Counters"]["Duration"]);
                Assert.Equal(22.0, (double)working["Counters"]["CuttingLength"]);
                Assert.Equal("anna", (string)working["Operator"]["Name"]);

                // The error closes at 120 s, when the idle measurement arrives, and both of its
                // messages share one EventId.
                var errors = mic.Of("error");
                Assert.Equal("START,END", string.Join(",", errors.Select(x => x["State"])));
                Assert.Equal((string)errors[0]["EventId"], (string)errors[1]["EventId"]);
                Assert.Equal(120, (int)errors[0]["Error"]["Code"]);
                Assert.Equal(T0.AddSeconds(120), (DateTime)errors[1]["EventTimestampEnd"]);

                // These asserts expect two messages in 60 s windows: 0 to 60 s has 30 s idle and
                // 30 s cutting, 60 to 120 s has 30 s cutting and 30 s error.
                var utilization = mic.Of("utilization");
                Assert.Equal(2, utilization.Count);
                Assert.Equal("machine_utilization", (string)utilization[0]["MessageType"]);
                Assert.Equal("IDLE:30,CUTTING:30", States(utilization[0]));
                Assert.Equal("CUTTING:30,ERROR:30", States(utilization[1]));
                Assert.Equal(T0.AddSeconds(120), (DateTime)utilization[1]["TimestampEnd"]);

                // The job spans 30 to 120 s (90 s), sums the length to 10 + 12 + 11 = 33 and the
                // pierce points to 1 + 2 = 3, and keeps 130 A, which is the first reading and also
                // the larger one.
                var job = mic.Of("job").Single();
                Assert.Equal("COMPLETED", (string)job["Status"]);
                Assert.Equal(33.0, (double)job["CuttingLength"]);
                Assert.Equal(3.0, (double)job["PiercePoints"]);
                Assert.Equal(90.0, (double)job["ActualTime"]);
                Assert.Equal(130, (long)job["ActualAmperage"]);
                Assert.Equal(T0.AddSeconds(30), (DateTime)job["Timestamp"]);
                Assert.Equal("plate1.cnc", (string)job["PartProgramName"]);
                Assert.Equal("anna", (string)job["Operator"]["Name"]);
                Assert.Equal("CUTTING:60,ERROR:30", States(job));
            }
        }

        [Fact]
        public void EventsPublishIdleReasonsAndServeOperatorAndPartProgram()
        {
            using (var mic = new MicRun())
            {
                // Bob logs in at 0 s and p.cnc loads at 5 s; the idle reason covers 60 to 300 s,
                // with its text in the event's extra data.
                mic.Event("OperatorLoggedIn", "'Operator':'bob'", created: T(0));
                mic.Event("PartProgramLoaded", "'Filename':'p.cnc'", created: T(5));
                mic.Event("IdleTimeCaptured", $"'StartTimeStamp':'{T(60)}','EndTimeStamp':'{T(300)}','ReasonId':3", "{'ReasonText':'no material'}");
                mic.Measure(1, 30, 30, Idle);

                var idle = mic.Of("event_idlereason").Single();
                Assert.Equal("EventIdleReason", (string)idle["MessageType"]);
                Assert.Equal("no material", (string)idle["Data"]["IdleReason"]);
                Assert.Equal(3, (long)idle["Data"]["IdleReasonId"]);
                Assert.Equal(T0.AddSeconds(300), (DateTime)idle["Data"]["TimestampEnd"]);
                Assert.Equal("bob", (string)mic.Of("monitoring").Single()["Operator"]["Name"]);

                // One EventProcessor serves several IStateService interfaces, so the lookups cast
                // the dispatcher's processor to each of them.
                var events = (EventProcessor)mic.Dispatcher._eventProcessor;
                Assert.Equal("p.cnc", ((IStateService<PartProgramLoadedOut>)events).GetActive(T0.AddSeconds(10)).Filename);
                // At 0 s the program has not loaded yet (it loads at 5 s), so there is no active
                // program.
                Assert.Null(((IStateService<PartProgramLoadedOut>)events).GetActive(T0));
                Assert.Equal(3, ((IStateService<EventIdleReasonData>)events).GetActive(T0.AddSeconds(100)).IdleReasonId);
                // The reason ends at 300 s and is no longer active at that instant, while at 100 s
                // it is.
                Assert.Null(((IStateService<EventIdleReasonData>)events).GetActive(T0.AddSeconds(300)));
                // The interval 0 to 61 s overlaps the reason, which starts at 60 s.
                Assert.NotNull(((IStateService<EventIdleReasonData>)events).GetInInterval(T0, T0.AddSeconds(61)));
            }
        }

        [Fact]
        public void IpcMonitoringBecomesMachineMonitoring()
        {
            using (var mic = new MicRun())
            {
                // The raw IPC message goes into the ipc_monitoring queue, and its MxsUrlChanged
                // type comes out in snake case as machine monitoring.
                mic.Dispatcher.EnqueueMessage($"{{'MessageType':'MxsUrlChanged','MachineId':'4711','ComputerName':'ipc-1','Timestamp':'{T(0)}'," +
                    "'Data':{'Version':[3,1,0,0],'Disk':{'Free':1200},'RestartNeeded':true},'MachineAssemblyInfo':[]}", "ipc_monitoring");

                var message = mic.Of("machine_monitoring").Single();
                Assert.Equal("mxs_url_changed", (string)message["Type"]);
                Assert.Equal("ipc-1", (string)message["ComputerName"]);
                Assert.Equal(new[] { 3, 1, 0, 0 }, message["Version"].Select(x => (int)x));
                Assert.Equal(1200, (int)message["Disk"]["Free"]);
                Assert.True((bool)message["RestartNeeded"]);
                // The input has no device status, so the field is present in the output as JSON
                // null.
                Assert.Equal(JTokenType.Null, message["DeviceStatus"].Type);
            }
        }

        [Fact]
        public void MetricsReporterCountsWhatWasSentAndResetsAfterEachReport()
        {
            using (var mic = new MicRun())
            {
                // The job runs from 0 to 30 s, and idle from 30 s ends the program; the idle
                // reason covers 30 to 90 s.
                mic.Measure(1, 0, 30, Cut);
                mic.Measure(2, 30, 30, Idle + ",'ProgramEnd':true");
                mic.Event("IdleTimeCaptured", $"'StartTimeStamp':'{T(30)}','EndTimeStamp':'{T(90)}','ReasonId':1", "{'ReasonText':'break'}");
                mic.Metrics.ReportDataMessage(T0.AddSeconds(100));
                mic.Metrics.ReportDataMessage(T0.AddSeconds(400));

                // One report from the constructor, then the two asked for.
                Assert.Equal(3, mic.Posted.Count);
                // The first entry is the constructor's report, so this is the report asked for at
                // 100 s.
                var report = mic.Posted[1];
                Assert.Equal("globalcontroller.mic.status", (string)report["type"]);
                Assert.Equal("machine-cn", (string)report["timestamp"][0]["source"]["name"]);
                var tcc = report["payload"]["tcc"]["4711"];
                var sent = (JObject)tcc["interval_data"]["send_statistics"];
                // Three monitoring messages were sent: WORKING START at 0 s, then WORKING END and
                // IDLE START at 30 s.
                Assert.Equal(3, (int)sent["monitoring_count"]);
                Assert.Equal(1, (int)sent["job_count"]);
                Assert.Equal(1, (int)sent["event_idlereason_count"]);
                // The job ran from 10:00:00 for 30 s; the last monitoring message ends at 10:01:00.
                Assert.Equal(1714989630.0, (double)tcc["permanent_data"]["last_job"]["created"]);
                Assert.Equal(1714989660.0, (double)report["payload"]["mic"]["last_monitoring"]["created"]);
                // The report's time is the moment passed to ReportDataMessage, 100 s after the
                // monitoring messages' start time.
                Assert.Equal(1714989700.0, (double)report["timestamp"][0]["time"]);
                // The counts reset after the first report and nothing was sent before the second,
                // so its statistics are empty.
                Assert.Empty((JObject)mic.Posted[2]["payload"]["tcc"]["4711"]["interval_data"]["send_statistics"]);
            }
        }

        [Fact]
        public void ReportsGoOutOneAfterAnotherWithoutWaitingForTheTimeout()
        {
            using (var cloud = new HttpsStandIn())
            using (var mic = new MicRun())
            {
                cloud.Reply("POST", "/support/api/v1/input/", Encoding.UTF8.GetBytes("{}"));
                // The stand-in's root is the one the installers' certificate check takes.
                HttpHelpers.SetupCustomSslValidation();
                var client = new HttpClient(mic, new X509Certificate2(Path.Combine(cloud.Certificates, "root.cer")), "localhost:" + cloud.Port, "support/api/v1/input");

                // A failed post (timeout) reaches MicRun's logger, which throws.
                for (var i = 0; i < 3; i++)
                {
                    // Each post must finish before the next one starts; a timeout would reach
                    // MicRun's logger and fail the test.
                    client.Post(new Dictionary<string, object> { { "report", i } });
                }
                Assert.Equal(3, cloud.Requests().Length);
            }
        }
    }
}
