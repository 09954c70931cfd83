/*
 * Exercises the HMI event database: each test builds an SQL Server CE file by running the
 * Events.sql script, opens it through EventDatabase and works on its Connection with the Event,
 * Events and Settings table classes. xUnit makes a new instance per test, so the Guid-named temp
 * file in path belongs to one test, and Dispose deletes it. The service test instead writes
 * through EventDatabaseService into EventDatabase.DatabasePath and reads the stored rows back as
 * JSON payloads. Reading goes through Event.ReadNext, which hands out the oldest event meant for
 * this reader, removes it, and returns null once none is left.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using Xunit;

namespace Lorrerix.Tests.EventDatabase
{
    using Fenvovan.Hmi.Logic.EventDatabase;

    /// <summary>
    /// Each test works on a fresh database file built from the shipped schema (Events.sql).
    /// </summary>
    public class EventDatabaseTests : IDisposable
    {
        /// <summary>
        /// A Guid name keeps each test's file apart from other tests and from files left by earlier
        /// runs.
        /// </summary>
        private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sdf");

        public void Dispose()
        {
            // The service test never creates this file; File.Delete does nothing for an absent
            // file, so Dispose still succeeds there.
            File.Delete(path);
        }

        private static string NewDatabase(string file)
        {
            // Removes any file left at that name, including a DatabasePath file from an earlier
            // run, so the script does not meet old tables and rows.
            File.Delete(file);
            using (var connection = new SqlCeConnection("Data Source=" + file))
            using (var command = new SqlCeCommand { Connection = connection })
            {
                connection.Open();
                // The whole script is sent as one command, and Events.sql has to be copied beside
                // the test assembly, since it is looked up in the application base directory.
                command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Events.sql"));
                command.ExecuteNonQuery();
            }

            // Returning the name lets a test create and open the database in one expression.
            return file;
        }

        private static EventRecord NewEvent(TypeOfEvent type, string target, params object[] payload)
        {
            // The factory's result is cast to EventRecord to reach Target and Payload; payload
            // items are appended in argument order, so a test can compare them as a list.
            var record = (EventRecord)EventRecord.NewEventRecord(type);
            record.Target = target;
            record.Payload.AddRange(payload);
            return record;
        }

        [Fact]
        public void ServiceStoresEachEventWithItsPayload()
        {
            // The service always opens C:\Fenvovan\Bde\Events.sdf: here a file of that name in the working directory.
            NewDatabase(EventDatabase.DatabasePath);
            // The service is started before any event is raised, and all five calls then write to
            // the file that is read back below.
            var service = new EventDatabaseService();
            service.Start();
            var nl = Environment.NewLine;
            // Only the META comment lines reach the payload, in order, with their quotes
            // JSON-escaped: P1 yields two MetaLines, and N10, N20 and M30 are dropped.
            service.PartProgramLoaded("P1.cnc", "N10 G0" + nl + "(%%META A=1)" + nl + "N20" + nl + "(%%META B=\"x y\")" + nl + "M30" + nl);
            // The expected payload shows the '::' marker rewritten to '%%' at the start and inside
            // the value: (::META C=a::b) is stored as (%%META C=a%%b).
            service.PartProgramLoaded("P2.cnc", "(::META C=a::b)" + nl);
            service.OperatorLoggedIn("op1");
            // The two UTC times are one minute apart, and so are the stored JSON dates:
            // 1704164705000 minus 1704164645000 is 60000 ms; the members appear alphabetically,
            // end, reason, start.
            service.IdleTimeCaptured(7, new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc), new DateTime(2024, 1, 2, 3, 5, 5, DateTimeKind.Utc));
            service.HmiStarted("boot");

            using (var database = new EventDatabase(EventDatabase.DatabasePath))
            using (var events = new Event(database.Connection))
            {
                // Each expected event pairs its type with the single JSON string its payload must
                // hold.
                var expected = new[]
                {
                    Tuple.Create(TypeOfEvent.PartProgramLoaded, "{\"Filename\":\"P1.cnc\",\"MetaLines\":[\"(%%META A=1)\",\"(%%META B=\\\"x y\\\")\"]}"),
                    Tuple.Create(TypeOfEvent.PartProgramLoaded, "{\"Filename\":\"P2.cnc\",\"MetaLines\":[\"(%%META C=a%%b)\"]}"),
                    Tuple.Create(TypeOfEvent.OperatorLoggedIn, "{\"Operator\":\"op1\"}"),
                    Tuple.Create(TypeOfEvent.IdleTimeCaptured, "{\"EndTimeStamp\":\"\\/Date(1704164705000)\\/\",\"ReasonId\":7,\"StartTimeStamp\":\"\\/Date(1704164645000)\\/\"}"),
                    Tuple.Create(TypeOfEvent.HmiStarted, "{\"Comment\":\"boot\"}"),
                };
                foreach (var e in expected)
                {
                    // Events come back in the order they were raised, because ReadNext returns the
                    // oldest first.
                    var record = events.ReadNext();
                    Assert.Equal(e.Item1, record.TypeId);
                    Assert.Equal(new List<object> { e.Item2 }, record.Payload);
                }

                // Five reads emptied the queue, which shows that ReadNext removed each row it
                // returned.
                Assert.Null(events.ReadNext());
            }
        }

        [Fact]
        public void ReadNextReturnsOldestEventForThisReaderWithItsPayloadAndDeletesIt()
        {
            using (var database = new EventDatabase(NewDatabase(path)))
            using (var events = new Event(database.Connection))
            {
                // The Originator a fresh record gets is the one this reader treats as its own.
                var own = EventsRecord.NewEventsRecord(TypeOfEvent.HmiStarted).Originator;
                var other = NewEvent(TypeOfEvent.OperatorLoggedIn, "someone\\else", "{}");
                var blob = NewEvent(TypeOfEvent.MaintenanceManagerCalculation, "", new byte[] { 0x48, 0x00, 0xFF });
                var text = NewEvent(TypeOfEvent.HmiStarted, own, "line 1", "line 2");
                Assert.True(events.Write(other));
                Assert.True(events.Write(blob));
                Assert.True(events.Write(text));

                // Although 'other' was written first, it is skipped as addressed elsewhere; the
                // blob with an empty Target counts as this reader's and comes first.
                var first = events.ReadNext();
                Assert.Equal(blob.EventId, first.EventId);
                Assert.Equal(TypeOfEvent.MaintenanceManagerCalculation, first.TypeId);
                // A binary payload round-trips as one byte[] item, zero and 0xFF bytes included.
                Assert.Equal(new byte[] { 0x48, 0x00, 0xFF }, Assert.IsType<byte[]>(Assert.Single(first.Payload)));

                var second = events.ReadNext();
                Assert.Equal(text.EventId, second.EventId);
                Assert.Equal(own, second.Originator);
                // Several text items stay separate and keep their order.
                Assert.Equal(new List<object> { "line 1", "line 2" }, second.Payload);

                // The event for another reader stays queued.
                Assert.Null(events.ReadNext());
                // Events reads by id whatever the target, showing that the skipped row was not
                // deleted.
                Assert.NotNull(new Events(database.Connection).Read(other.EventId.Value));
            }
        }

        [Fact]
        public void WritingAStoredEventAgainUpdatesItsRow()
        {
            using (var database = new EventDatabase(NewDatabase(path)))
            using (var events = new Event(database.Connection))
            {
                var record = NewEvent(TypeOfEvent.HmiStarted, "", "boot");
                Assert.True(events.Write(record));
                record.Target = "someone\\else";
                // The second Write goes to the row the first one created, changing it instead of
                // adding another.
                Assert.True(events.Write(record));

                Assert.Equal("someone\\else", new Events(database.Connection).Read(record.EventId.Value).Target);
                // No row with the original empty Target is left for this reader.
                Assert.Null(events.ReadNext());
            }
        }

        [Fact]
        public void FinalizerLeavesTheConnectionToItsOwner()
        {
            // The EventDatabase is created inside a lambda and never kept or disposed, so it
            // becomes unreachable while its connection stays in use.
            Func<SqlCeConnection> open = () => new EventDatabase(NewDatabase(path)).Connection;
            using (var connection = open())
            {
                // Forcing a collection and waiting for finalizers runs the EventDatabase
                // finalizer; the connection must still be open afterwards.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Assert.Equal(System.Data.ConnectionState.Open, connection.State);
            }
        }

        [Fact]
        public void ReadNextOnEmptyQueueReturnsNull()
        {
            using (var database = new EventDatabase(NewDatabase(path)))
            using (var events = new Event(database.Connection))
            {
                Assert.Null(events.ReadNext());
            }
        }

        [Fact]
        public void SettingsAreReadAndWritten()
        {
            using (var database = new EventDatabase(NewDatabase(path)))
            using (var settings = new Settings(database.Connection))
            {
                // A fresh database from the script reports version 2 and a polling time of 60
                // seconds.
                Assert.Equal(2, settings.VersionDB);
                Assert.Equal(60, settings.RecommendedPollingTimeInSeconds);

                // Setting the property writes it through at once, as the read below sees 30.
                settings.RecommendedPollingTimeInSeconds = 30;
                Assert.True(settings.Write(new SettingsRecord("Other", "v")));

                Assert.Equal(30, settings.RecommendedPollingTimeInSeconds);
                Assert.Equal("v", settings.Read("Other").Value);
                // An unknown key gives null, not an exception.
                Assert.Null(settings.Read("Missing"));
            }
        }

        [Fact]
        public void OpenRejectsNewerVersionAndMissingFile()
        {
            using (var database = new EventDatabase(NewDatabase(path)))
            using (var settings = new Settings(database.Connection))
            {
                // Marks the file as version 3, one above what a new database reports.
                settings.VersionDB = 3;
            }

            // Assert.Throws needs exactly System.Exception, not a subclass, and the message must
            // name the version it found.
            Assert.Contains("version 3", Assert.Throws<Exception>(() => new EventDatabase(path)).Message);
            // A missing file is refused too, not created.
            Assert.Throws<Exception>(() => new EventDatabase(path + ".missing"));
        }
    }
}
