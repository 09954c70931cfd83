/*
 * Checks two ways the service picks up HMI events and sends them as "event" messages. In the first
 * test, the event database is built from Events.sql and filled before the service starts, using
 * the HMI's own classes and one raw record. The test then expects the events in write order, with
 * idle reasons resolved from the reasons XML, and that XML read again while the service runs. In
 * the second test no database exists, and a write of target.txt must give one Log event; the last
 * test checks MetaParser on its own.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using Xunit;

namespace Lorrerix.Tests.WelraTo
{
    using Fenvovan.Hmi.Logic.EventDatabase;
    using Fenvovan.LORRERIX.WelraTo.Events.Parser;

    /// <summary>
    /// The events the HMI writes into the service's event database (C:\Fenvovan\Bde\Events.sdf in its folder, made
    /// from the shipped schema), and the target.txt watcher the service falls back to without that database.
    /// </summary>
    [Collection("PLC")]
    public class EventForwardingTests
    {
        /// <summary>
        /// On Linux this backslashed path contains no separator, so Path.Combine with the service
        /// folder makes it a single file name inside that folder.
        /// </summary>
        private const string Reasons = @"C:\Fenvovan\Hmi\Web\cfg\GlobalReporterIdleReasons.xml";

        /// <summary>
        /// Runs the HMI's writes in the service's folder, where EventDatabaseService opens its fixed path.
        /// </summary>
        private static void Hmi(ServiceRun service, Action<EventDatabaseService> write)
        {
            var current = Directory.GetCurrentDirectory();
            // EventDatabaseService resolves its fixed path against the working directory, so
            // switching to the service folder makes the writes land there. The finally restores
            // the directory even when a write throws, because the whole test process shares it.
            Directory.SetCurrentDirectory(service.Folder);
            try
            {
                var hmi = new EventDatabaseService();
                hmi.Start();
                write(hmi);
            }
            finally
            {
                Directory.SetCurrentDirectory(current);
            }
        }

        [Fact]
        public void HmiEventsComeOutAsEventMessagesIdleOnesWithTheirReasonText()
        {
            using (var service = new ServiceRun(x => { }))
            {
                var database = Path.Combine(service.Folder, EventDatabase.DatabasePath);
                using (var connection = new SqlCeConnection("Data Source=" + database))
                using (var command = new SqlCeCommand { Connection = connection })
                {
                    connection.Open();
                    // Events.sql beside the test assembly is run as one command to give the
                    // database its schema.
                    command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Events.sql"));
                    command.ExecuteNonQuery();
                    new Settings(connection).RecommendedPollingTimeInSeconds = 1;
                }
                // Reason 3's text is what the idle event written below must carry as
                // Extended.ReasonText.
                File.WriteAllText(Path.Combine(service.Folder, Reasons), "<global-reporter-idle-reasons><reason id=\"3\">waiting for material</reason></global-reporter-idle-reasons>");
                var idle = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc);
                Hmi(service, x =>
                {
                    // Only the META comment line is expected back in MetaLines; the N10 line is
                    // not.
                    x.PartProgramLoaded("PART_7.CNC", "N10" + Environment.NewLine + "(%%META MATERIAL=S235)" + Environment.NewLine);
                    x.OperatorLoggedIn("op1");
                    x.IdleTimeCaptured(3, idle, idle.AddMinutes(5));
                });
                // No HMI call writes this kind: Event.Write keeps its payload as a BLOB.
                using (var eventDatabase = new EventDatabase(database))
                using (var events = new Event(eventDatabase.Connection))
                {
                    // No HMI method writes this type, so the record is built and written directly;
                    // its JSON payload comes back as Data.Hours = 12.
                    var record = (EventRecord)EventRecord.NewEventRecord(TypeOfEvent.MaintenanceManagerCalculation);
                    record.Payload.Add("{\"Hours\":12}");
                    events.Write(record);
                }
                Hmi(service, x => x.HmiStarted("boot"));

                // The service starts only after all five writes, so it finds them waiting and must
                // keep their order.
                service.Start();
                ServiceRun.WaitFor(() => service.Of("event").Count == 5);
                var sent = service.Of("event");
                Assert.Equal(new[] { "PartProgramLoaded", "OperatorLoggedIn", "IdleTimeCaptured", "MaintenanceManagerCalculation", "HmiStarted" },
                    sent.Select(x => (string)x["EventType"]));
                Assert.Equal(new[] { "PART_7.CNC", "(%%META MATERIAL=S235)" }, new[] { (string)sent[0]["Data"]["Filename"], (string)sent[0]["Data"]["MetaLines"].Single() });
                Assert.Equal("op1", (string)sent[1]["Data"]["Operator"]);
                Assert.Equal(3, (int)sent[2]["Data"]["ReasonId"]);
                Assert.Equal("waiting for material", (string)sent[2]["Extended"]["ReasonText"]);
                Assert.Equal(12, (int)sent[3]["Data"]["Hours"]);
                Assert.Equal("boot", (string)sent[4]["Data"]["Comment"]);
                Assert.All(sent, x => Assert.Equal("MicApi", (string)x["Implementation"]));
                // The raw record must not be refused in the log as an unknown data type.
                Assert.DoesNotContain("unknown data type", service.Log);
                // With the database present, the status names MicApi as the event source; the
                // second test sees FileSystemWatcher instead.
                Assert.Equal("MicApi", (string)service.Status()["EventClientSource"]);
                Assert.Equal(1, (int)service.Status()["IdleReasonsVersion"]);

                // A new reasons file is read again while the service runs.
                File.WriteAllText(Path.Combine(service.Folder, Reasons), "<global-reporter-idle-reasons><reason id=\"3\">break</reason></global-reporter-idle-reasons>");
                // Waiting for version 2 first ensures the next idle event is resolved against the
                // new file, not the old one.
                ServiceRun.WaitFor(() => (int)service.Status()["IdleReasonsVersion"] == 2);
                Hmi(service, x => x.IdleTimeCaptured(3, idle, idle.AddMinutes(5)));
                ServiceRun.WaitFor(() => service.Of("event").Count == 6);
                Assert.Equal("break", (string)service.Of("event")[5]["Extended"]["ReasonText"]);
            }
        }

        [Fact]
        public void WithoutEventDatabaseTargetTxtWritesComeOutAsLogEvents()
        {
            using (var service = new ServiceRun(x => { }))
            {
                // No Events.sdf is made in this folder, so the service uses the watcher; the
                // directory name is again a single file name inside the service folder.
                var target = Directory.CreateDirectory(Path.Combine(service.Folder, @"C:\Fenvovan\Target")).FullName;
                service.Start();
                Assert.Equal("FileSystemWatcher", (string)service.Status()["EventClientSource"]);

                // The first line in parentheses gives Filename PART_9.CNC, the META line goes to
                // MetaLines, and the N10 G0 line goes to neither.
                File.WriteAllText(Path.Combine(target, "target.txt"), "(PART_9.CNC)\n(%%META MATERIAL=S235)\nN10 G0\n");
                ServiceRun.WaitFor(() => service.Of("event").Any());
                var sent = service.Of("event").Single();
                Assert.Equal(new[] { "Log", "FileSystemWatcher", "PART_9.CNC" }, new[] { (string)sent["EventType"], (string)sent["Implementation"], (string)sent["Data"]["Filename"] });
                Assert.Equal("(%%META MATERIAL=S235)", (string)sent["Data"]["MetaLines"].Single());
            }
        }

        [Fact]
        public void MetaParserRefusesLinesWithoutPrefixOrClosingParenthesis()
        {
            var parser = new MetaParser();
            // Each parsed row is joined as key=value with ';', so the one row gives MATERIAL=S235.
            Assert.Equal("MATERIAL=S235", string.Join(";", parser.Parse("(%%META MATERIAL=S235)").ParsedRows.Select(x => x.Key + "=" + x.Value)));
            // A line missing its closing parenthesis throws, and so does one without the (%%META
            // prefix.
            Assert.Throws<MetaParserException>(() => parser.Parse("(%%META MATERIAL=S235"));
            Assert.Throws<MetaParserException>(() => parser.Parse("MATERIAL=S235"));
        }
    }
}
