/*
 * Runs RabbitClient against a local broker and reads what arrives through a queue of the test's
 * own. BindQueue has to run before the client sends, so the exchange and the bound queue exist;
 * ReadQueue drains that queue and then deletes it. The tests cover ordered delivery, messages kept
 * while the broker is away, a file buffer carried over to a later client, Clear, and the
 * exceptions Init throws. Several tests give a wrong password so the client cannot send while its
 * buffer is checked.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Fenvovan.LORRERIX.DataAcquiring;
using Fenvovan.LORRERIX.Rabbit;
using Fenvovan.LORRERIX.Rabbit.SendBuffer;
using Lorrerix.Tests.WelraTo;
using RabbitMQ.Client;
using RabbitMQ.Client.Exceptions;
using Xunit;

namespace Lorrerix.Tests.Rabbit
{
    /// <summary>
    /// Against the RabbitMQ broker on localhost, with the user .ci/run creates (LORRERIX_RABBIT_USER and
    /// LORRERIX_RABBIT_PASSWORD, default lorrerix/lorrerix). Each test binds its own queue to data_input under its
    /// own routing key and reads the messages back.
    /// </summary>
    public class RabbitClientTests
    {
        private const string DownVirtualHost = "lorrerix_down";
        /// <summary>
        /// Read from the environment so the tests log in as the broker's configured user.
        /// </summary>
        private static readonly string User = Environment.GetEnvironmentVariable("LORRERIX_RABBIT_USER") ?? "lorrerix";
        private static readonly string Password = Environment.GetEnvironmentVariable("LORRERIX_RABBIT_PASSWORD") ?? "lorrerix";
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own key, which also names its
        /// queue.
        /// </summary>
        private readonly string routingKey = "test_" + Guid.NewGuid().ToString("N");

        /// <summary>
        /// Defaults to the local broker's root virtual host with the configured credentials;
        /// overriding the password or host lets a test make connecting fail.
        /// </summary>
        private static RabbitSettings Settings(string virtualHost = "/", string hostName = "localhost", string password = null)
        {
            return new RabbitSettings
            {
                HostName = hostName,
                UserName = User,
                Password = password ?? Password,
                VirtualHost = virtualHost,
                ReconnectTimeout = 1000,
                TimeBetweenSends = 50
            };
        }

        private static IConnection Connect(string virtualHost)
        {
            // A plain RabbitMQ.Client connection, apart from RabbitClient, used only to set up and
            // read queues.
            return new ConnectionFactory { HostName = "localhost", UserName = User, Password = Password, VirtualHost = virtualHost }.CreateConnection();
        }

        /// <summary>
        /// The exchange as the broker side (MXS) has it, and a queue bound to it under this test's routing key.
        /// </summary>
        private void BindQueue(string virtualHost)
        {
            using (var connection = Connect(virtualHost))
            using (var channel = connection.CreateModel())
            {
                // Durable topic exchange; RabbitMQ refuses to redeclare an existing exchange with
                // other properties, so type and durability here have to agree with the existing
                // exchange.
                channel.ExchangeDeclare(RabbitClient.Exchange, ExchangeType.Topic, true);
                // Non-durable, non-exclusive and not auto-deleted, so it outlives this connection
                // and collects messages until ReadQueue deletes it.
                channel.QueueDeclare(routingKey, false, false, false);
                // Bound under its own name as routing key, so only this test's messages land in
                // it.
                channel.QueueBind(routingKey, RabbitClient.Exchange, routingKey);
            }
        }

        private List<string> ReadQueue(string virtualHost)
        {
            var messages = new List<string>();
            using (var connection = Connect(virtualHost))
            using (var channel = connection.CreateModel())
            {
                BasicGetResult result;
                // BasicGet with auto-ack returns null once the queue is empty.
                while ((result = channel.BasicGet(routingKey, true)) != null)
                {
                    Assert.Equal(routingKey, result.RoutingKey);
                    messages.Add(Encoding.UTF8.GetString(result.Body.ToArray()));
                }
                // Deleting the queue leaves no per-test queues on the broker.
                channel.QueueDelete(routingKey);
            }
            return messages;
        }

        private static void RabbitMqCtl(string arguments)
        {
            // rabbitmqctl has to be on PATH and act on the same broker; -q drops informational
            // output.
            using (var process = Process.Start(new ProcessStartInfo("rabbitmqctl", "-q " + arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
                // A non-zero exit fails the test.
                Assert.Equal(0, process.ExitCode);
            }
        }

        [Fact]
        public void EnqueuedMessagesArriveAtTheExchange()
        {
            BindQueue("/");
            using (var client = new RabbitClient(Settings(), null, new ConsoleErrorLogger()))
            {
                // Two messages, which must arrive in the order sent.
                client.EnqueueMessage("{\"n\":1}", routingKey);
                client.EnqueueMessage("{\"n\":2}", routingKey);
                // IsEmpty turning true means both messages have left the buffer.
                ServiceRun.WaitFor(() => client.IsEmpty);
                Assert.True(client.IsConnected);
            }
            // Read after the client is disposed; order of sending is kept.
            Assert.Equal(new[] { "{\"n\":1}", "{\"n\":2}" }, ReadQueue("/"));
        }

        [Fact]
        public void MessagesEnqueuedWhileTheBrokerIsAwayAreSentWhenItIsBack()
        {
            // The broker goes away for this virtual host only: the user loses its permissions there and its
            // connections are closed, so the client can not connect again until they are restored.
            BindQueue(DownVirtualHost);
            using (var client = new RabbitClient(Settings(DownVirtualHost), null, new ConsoleErrorLogger()))
            {
                // Connected first, so the closed connection is a lost connection and not a failed
                // start.
                ServiceRun.WaitFor(() => client.IsConnected);
                try
                {
                    RabbitMqCtl("clear_permissions -p " + DownVirtualHost + " " + User);
                    // Closing the connections alone would let the client reconnect; with
                    // permissions cleared it cannot.
                    RabbitMqCtl("close_all_connections --vhost " + DownVirtualHost + " test");
                    ServiceRun.WaitFor(() => !client.IsConnected);
                    client.EnqueueMessage("kept 1", routingKey);
                    client.EnqueueMessage("kept 2", routingKey);
                    // 2.5 s in which the client keeps failing to reconnect, and both messages must
                    // stay buffered meanwhile.
                    Thread.Sleep(2500);
                    Assert.False(client.IsConnected);
                    Assert.Equal(2, client.Count);
                }
                finally
                {
                    // Restored in finally so that a failed assert still leaves the virtual host
                    // usable for later runs.
                    RabbitMqCtl("set_permissions -p " + DownVirtualHost + " " + User + " .* .* .*");
                }
                // With permissions back, the client reconnects by itself and sends what it
                // buffered.
                ServiceRun.WaitFor(() => client.IsEmpty);
            }
            Assert.Equal(new[] { "kept 1", "kept 2" }, ReadQueue(DownVirtualHost));
        }

        [Fact]
        public void FileBufferKeepsMessagesForTheNextClient()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            BindQueue("/");
            // Wrong password: the client cannot connect, so both messages are still in the file
            // buffer when it is disposed.
            using (var client = new RabbitClient(Settings(password: "wrong"), new FileSendBuffer(folder), new ConsoleErrorLogger()))
            {
                client.EnqueueMessage("first", routingKey);
                // A message spanning two lines checks that the file buffer keeps message
                // boundaries.
                client.EnqueueMessage("line 1\nline 2", routingKey);
            }
            // A new client on the same folder picks up the stored messages and sends them.
            using (var client = new RabbitClient(Settings(), new FileSendBuffer(folder), new ConsoleErrorLogger()))
            {
                ServiceRun.WaitFor(() => client.IsEmpty);
            }
            // Sent messages leave no files; Directory.Delete without recursion throws on a folder
            // that still has entries.
            Assert.Empty(Directory.GetFiles(folder));
            Directory.Delete(folder);
            Assert.Equal(new[] { "first", "line 1\nline 2" }, ReadQueue("/"));
        }

        [Fact]
        public void ClearEmptiesTheBuffer()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // The same steps for the memory buffer and for the file buffer.
            foreach (var buffer in new ISendBuffer[] { new MemorySendBuffer(10), new FileSendBuffer(folder) })
            {
                // Wrong password keeps the messages buffered while Count and Clear are checked.
                using (var client = new RabbitClient(Settings(password: "wrong"), buffer, new ConsoleErrorLogger()))
                {
                    client.EnqueueMessage("a", routingKey);
                    client.EnqueueMessage("b", routingKey);
                    Assert.Equal(2, client.Count);
                    client.Clear();
                    Assert.True(client.IsEmpty);
                    Assert.Equal(0, client.Count);
                }
            }
            // Clear also removed the file buffer's files.
            Assert.Empty(Directory.GetFiles(folder));
            Directory.Delete(folder);
        }

        [Fact]
        public void InitFailsWithTheBrokersException()
        {
            // Names under .invalid never resolve, so no broker is reached, and the inner exception
            // is not an authentication failure.
            using (var client = new RabbitClient(Settings(hostName: "nohost.invalid"), new MemorySendBuffer(0), new ConsoleErrorLogger()))
            {
                var ex = Assert.Throws<BrokerUnreachableException>(() => client.Init());
                Assert.IsNotType<AuthenticationFailureException>(ex.InnerException);
            }
            using (var client = new RabbitClient(Settings(password: "wrong"), new MemorySendBuffer(0), new ConsoleErrorLogger()))
            {
                // A reachable broker that refuses the login still gives
                // BrokerUnreachableException, with the authentication failure inside it.
                var ex = Assert.Throws<BrokerUnreachableException>(() => client.Init());
                Assert.IsType<AuthenticationFailureException>(ex.InnerException);
            }
            using (var client = new RabbitClient(Settings(), new MemorySendBuffer(0), new ConsoleErrorLogger()))
            {
                // With correct settings Init connects and returns.
                client.Init();
                Assert.True(client.IsConnected);
            }
        }
    }
}
