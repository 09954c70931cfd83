/*
 * Checks that the event database file exists at a fixed path and can be opened, and always reports
 * the outcome as a DialogHelper rather than throwing, so callers only need to show the returned
 * dialog.
 */
using System;
using System.IO;
using Fenvovan.Hmi.Logic.EventDatabase;

namespace Fenvovan.LORRERIX.Installers.Common.Helpers
{
    public static class EventDatabaseHelper
    {
        public static DialogHelper EventDatabaseTest()
        {
            try
            {
                const string edFile = @"C:\Fenvovan\Bde\Events.sdf";
                // A missing file is reported before EventDatabase is constructed, so no open is
                // attempted.
                if (!File.Exists(edFile))
                {
                    return new DialogHelper(MB.MB_OK, "Event Database does not exist", "Expected to see event database at " + edFile + " but the file does not exist", null, "ERROR");
                }
                
                var eventDatabase = new EventDatabase(edFile);
                return new DialogHelper(MB.MB_OK, "Event Database connection", "Connection to Event Database was successful.\r\nConnection string: " + eventDatabase.Connection.ConnectionString + "\r\nServer version: " + eventDatabase.Connection.ServerVersion, null, "OK");
            }
            catch (Exception ex)
            {
                // Any failure while opening or reading connection properties ends up here, and
                // only the exception message is kept.
                return new DialogHelper(MB.MB_OK, "Error connection to Event Database", "An error occurred when trying to connect to Event Database. Error:\r\n"+ex.Message, null, "ERROR");
            }
        }
    }
}
