using System;
using System.Data.SqlServerCe;
using System.IO;

namespace Fenvovan.Hmi.Logic.EventDatabase
{
    /// <summary>
    /// Owns the SQL Server Compact connection shared by Event and its tables. Disposing it closes
    /// the connection for all of them.
    /// </summary>
    public class EventDatabase : IDisposable
    {
        /// <summary>
        /// The default Events database path
        /// </summary>
        public const string DatabasePath = @"C:\Fenvovan\Bde\Events.sdf";

        /// <summary>
        /// The default connection string template (".sdf" files)
        /// </summary>
        private const string DatabaseConnectionStringTemplate = "Data Source={0}";

        /// <summary>
        /// The SQL database connection
        /// </summary>
        public SqlCeConnection Connection { get; private set; }

        /// <summary>
        /// The interface version for the Events database
        /// </summary>
        private const int CurrentVersionDB = 2;

        /// <summary>
        /// The recommended default polling cycle to check for received events
        /// </summary>
        private const int RecommendedPollingCycleInSeconds = 60;

        public EventDatabase(string path = EventDatabase.DatabasePath)
        {
            // Open the database connection
            OpenDatabase(path);

            // Verify database version
            using (Settings properties = new Settings(connection: this.Connection))
            {
                // Only a newer database version is rejected. Equal or older versions are accepted
                // as they are.
                if (properties.VersionDB > CurrentVersionDB)
                {
                    // The caller gets no instance to dispose, so the connection is closed here.
                    var exception = new Exception(string.Format("Events database version {0} is not compatible (>) with the interface version {1}", properties.VersionDB, CurrentVersionDB));
                    CloseDatabase();
                    throw exception;
                }
            }

            Console.WriteLine("Events Database (Events.sdf) connected.");
        }

        // Destructor
        ~EventDatabase()
        {
            // The connection is a managed object with its own finalizer, which may already have
            // run, so only an explicit Dispose closes it.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                CloseDatabase();
            }
        }

        /// <summary>
        /// Opens de EventDatabase database
        /// </summary>
        /// <param name="path">The full path to the database file (*.sdf)</param>
        private void OpenDatabase(string path)
        {
            try
            {
                // verify the file exists
                // The file must already exist; this class never creates it. Any failure here,
                // including this one, is rethrown with the original as the inner exception.
                if (!File.Exists(path))
                {
                    throw new Exception(@"EventDatabase C:\Fenvovan\Bde\Events.sdf does not exist");
                }

                // open the database connection
                this.Connection = new SqlCeConnection(string.Format(EventDatabase.DatabaseConnectionStringTemplate, path));
                this.Connection.Open();
            }
            catch (Exception ex)
            {
                throw new Exception("EventDatabase.OpenConnection failed", ex);
            }
        }

        private void CloseDatabase()
        {
            if (this.Connection == null)
            {
                return;
            }

            // closes the connection
            this.Connection.Close();

            // releases resources
            this.Connection.Dispose();
            this.Connection = null;
        }
    }
}
