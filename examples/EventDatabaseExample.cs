using System;
using Fenvovan.Hmi.Logic.EventDatabase;

namespace Examples
{
    /// <summary>
    /// Writes an OperatorLoggedIn and an IdleTimeCaptured event through EventDatabaseService, then reads the queue
    /// of the given database file back with Event.ReadNext. The service always opens EventDatabase.DatabasePath
    /// (C:\Fenvovan\Bde\Events.sdf; on Linux a file of that name in the working directory), so pass that file.
    /// </summary>
    public static class EventDatabaseExample
    {
        public static void Run(string path)
        {
            var service = new EventDatabaseService();
            service.Start();
            service.OperatorLoggedIn("operator1");
            service.IdleTimeCaptured(3, DateTime.UtcNow.AddMinutes(-5), DateTime.UtcNow);

            using (var database = new EventDatabase(path))
            using (var settings = new Settings(database.Connection))
            using (var events = new Event(database.Connection))
            {
                Console.WriteLine("VersionDB {0}, polling cycle {1} s", settings.VersionDB, settings.RecommendedPollingTimeInSeconds);
                IEventRecord record;
                while ((record = events.ReadNext()) != null)
                {
                    Console.WriteLine("{0} {1:u} {2}: {3}", record.TypeId, record.CreationDate, record.Originator, string.Join(" ", record.Payload));
                }
            }
        }
    }
}
