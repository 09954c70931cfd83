/*
 * Runs installer checks against live dependencies: RabbitMqHelper.TestWhole against a local broker
 * with credentials from the environment, the event database check through the Examples program in
 * a temporary folder, and the RTF wrapping of dialog text. Results are compared by error code,
 * level and message text.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;
using Fenvovan.LORRERIX.Installers.Common;
using RabbitMQ.Client;
using Xunit;

namespace Lorrerix.Tests.Installers
{
    public class InstallerChecksTests
    {
        /// <summary>
        /// Environment variables override the defaults when they are set.
        /// </summary>
        private static readonly string User = Environment.GetEnvironmentVariable("LORRERIX_RABBIT_USER") ?? "lorrerix";
        private static readonly string Password = Environment.GetEnvironmentVariable("LORRERIX_RABBIT_PASSWORD") ?? "lorrerix";

        [Fact]
        public void BrokerCheckPublishesToTheExchangeOfTheBroker()
        {
            // The exchange belongs to the broker side (the MXS), as the Rabbit library's tests declare it.
            using (var connection = new ConnectionFactory { HostName = "localhost", UserName = User, Password = Password }.CreateConnection())
            using (var channel = connection.CreateModel())
            {
                // Declares the durable topic exchange data_input before the check publishes to it;
                // declaring it again with the same arguments is harmless.
                channel.ExchangeDeclare("data_input", ExchangeType.Topic, true);
            }

            var result = RabbitMqHelper.TestWhole("localhost", User, Password);

            // Success is code 0 with level Ok, and the detail names the host with the default AMQP
            // port 5672.
            Assert.Equal(0, result.ErrorCode);
            Assert.Equal(DialogHelper.Level.Ok, result.ErrorLevel);
            Assert.Contains("localhost:5672", result.DetailMessage);
        }

        [Fact]
        public void BrokerCheckTellsWrongCredentialsFromAWrongHost()
        {
            // A wrong password gives 402, while a host under .invalid, which never resolves, gives
            // 400 with a hint to correct the address.
            Assert.Equal(402, RabbitMqHelper.TestWhole("localhost", User, Password + "-wrong").ErrorCode);
            var host = RabbitMqHelper.TestWhole("broker.invalid", User, Password);
            Assert.Equal(400, host.ErrorCode);
            Assert.Equal("Set correct broker IP", host.HelpMessage);
        }

        [Fact]
        public void EventDatabaseCheckOpensTheHmisDatabase()
        {
            // The check opens C:\Fenvovan\Bde\Events.sdf: a file of that name in the Examples program's working folder.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "eventdb-" + Guid.NewGuid().ToString("N"))).FullName;
            // On Unix the drive letter and the backslashes are plain characters, so this is one
            // file named C:\Fenvovan\Bde\Events.sdf directly inside folder.
            var database = Path.Combine(folder, @"C:\Fenvovan\Bde\Events.sdf");
            try
            {
                // With no file there, the check reports that the database does not exist.
                Assert.StartsWith("0 ERROR: Event Database does not exist", Programs.Example(folder, null, "installers", "eventdb"));

                using (var connection = new SqlCeConnection("Data Source=" + database))
                using (var command = new SqlCeCommand { Connection = connection })
                {
                    connection.Open();
                    command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Events.sql"));
                    command.ExecuteNonQuery();
                }
                Assert.Contains("0 OK: Event Database connection", Programs.Example(folder, null, "installers", "eventdb"));

                File.WriteAllText(database, "not a database");
                // A file that is not a database is found but fails to connect, which the check
                // reports with its own message.
                Assert.Contains("0 ERROR: Error connection to Event Database", Programs.Example(folder, null, "installers", "eventdb"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void RtfKeepsTheTextAndItsLineBreaks()
        {
            // Backslash and braces become RTF hex escapes and the newline becomes \line, inside a
            // fixed Times New Roman header at \fs18, which is 9 points.
            Assert.Equal(@"{\rtf {\fonttbl {\f0 Times New Roman; } }\f0\fs18 C:\'5cx \'7ba\'7d \line b }",
                DialogHelper.WrapAsRtf(@"C:\x {a}" + Environment.NewLine + "b"));
        }
    }
}
