/*
 * Stores named string settings in the Settings table and exposes two of them as integers. The
 * typed properties call Read and Write with the name of an items member. VersionDB is stored under
 * 'VersionDB' and RecommendedPollingTimeInSeconds under 'PollingCycleInSeconds'. Reading a missing
 * or non-numeric value gives 0, and a failed write throws. Commands run without a transaction on
 * the connection passed in, which Dispose leaves open.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;

namespace Fenvovan.Hmi.Logic.EventDatabase
{
    public class Settings : ISettings, IDisposable
    {
        private SqlCeConnection connection { get; set; }

        public Settings(SqlCeConnection connection)
        {
            this.connection = connection;
        }

        public void Dispose()
        { }

        public int RecommendedPollingTimeInSeconds
        {
            get
            {
                // Convert.ToInt32 parses the stored text: '15' gives 15, while 'abc' or a number
                // too large for int lands in the empty catch and returns 0.
                ISettingsRecord settingsRecord = Read(items.PollingCycleInSeconds.ToString());
                if (settingsRecord == null)
                {
                    return 0;
                }

                try
                {
                    return Convert.ToInt32(settingsRecord.Value);
                }
                catch
                { }
                return 0;
            }
            set
            {
                // Write returns false when the connection is missing or not open, so setting the
                // property in that state throws.
                if (!Write(new SettingsRecord(items.PollingCycleInSeconds.ToString(), value.ToString())))
                {
                    throw new Exception("RecommendedPollingTimeInSeconds couldn't be written to Events.Settings");
                }
            }
        }

        public int VersionDB
        {
            get
            {
                ISettingsRecord settingsRecord = Read(items.VersionDB.ToString());
                if (settingsRecord == null)
                {
                    return 0;
                }

                try
                {
                    return Convert.ToInt32(settingsRecord.Value);
                }
                catch
                { }
                return 0;
            }
            set
            {
                if (!Write(new SettingsRecord(items.VersionDB.ToString(), value.ToString())))
                {
                    throw new Exception("VersionDB couldn't be written to Events.Settings");
                }
            }
        }

        /// <summary>
        /// Returns null for an empty name, a closed connection or no matching row; otherwise the
        /// scalar is the first row's Value.
        /// </summary>
        public ISettingsRecord Read(string name)
        {
            if (connection == null ||
                connection.State != ConnectionState.Open ||
                string.IsNullOrEmpty(name))
            {
                return null;
            }

            object result;
            using (var command      = new SqlCeCommand())
            {
                command.Connection  = connection;

                command.CommandText = "SELECT Value FROM [Settings] WHERE Name = @name";
                command.Parameters.AddWithValue("@name", name);
                result = command.ExecuteScalar();
            }

            if (result == null || result == DBNull.Value)
            {
                return null;
            }

            return new SettingsRecord(name, (string)result);
        }

        public bool Write(ISettingsRecord settingsRecord)
        {
            if (connection == null ||
                connection.State != ConnectionState.Open ||
                settingsRecord == null)
            {
                return false;
            }

            var rowsAffected = 0;
            using (var command      = new SqlCeCommand())
            {
                command.Connection  = connection;

                command.CommandText = "UPDATE [Settings] SET Value = @value WHERE Name = @name";
                command.Parameters.AddWithValue("@value", settingsRecord.Value ?? string.Empty);
                command.Parameters.AddWithValue("@name", settingsRecord.Name ?? string.Empty);
                rowsAffected        = command.ExecuteNonQuery();
                // The insert reuses the command and both bound parameters and lists no columns, so
                // the table's columns must be Name then Value. A null Name or Value is written as
                // an empty string.
                if (rowsAffected == 0)
                {
                    command.CommandText = "INSERT INTO [Settings] VALUES ( @name, @value )";
                    rowsAffected = command.ExecuteNonQuery();
                }
            }

            return rowsAffected > 0;
        }

        /// <summary>
        /// Member names become the stored keys through ToString, so renaming a member changes which
        /// row is read.
        /// </summary>
        private enum items
	    {
            VersionDB,
            PollingCycleInSeconds,
	    }
    }
}
