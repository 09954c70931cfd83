using System;
using System.Diagnostics;
using System.Threading;
using Fenvovan.LORRERIX.DataAcquiring;
using Fenvovan.LORRERIX.Rabbit;
using RabbitMQ.Client;

namespace Examples
{
    /// <summary>
    /// Sends one message through a RabbitClient to the broker on the given host and reports Count and IsConnected
    /// right after enqueuing and once the message is sent (or after 10 s). The user comes from
    /// LORRERIX_RABBIT_USER and LORRERIX_RABBIT_PASSWORD (default lorrerix/lorrerix).
    /// </summary>
    public static class RabbitExample
    {
        public static void Run(string host)
        {
            var settings = new RabbitSettings
            {
                HostName = host,
                UserName = Environment.GetEnvironmentVariable("LORRERIX_RABBIT_USER") ?? "lorrerix",
                Password = Environment.GetEnvironmentVariable("LORRERIX_RABBIT_PASSWORD") ?? "lorrerix",
                VirtualHost = "/",
                ReconnectTimeout = 2000,
                TimeBetweenSends = 100
            };

            // The broker side owns the exchange data_input; it is declared here so that a bare broker takes the message
            // too.
            try
            {
                using (var connection = new ConnectionFactory { HostName = host, UserName = settings.UserName, Password = settings.Password }.CreateConnection())
                using (var channel = connection.CreateModel())
                {
                    channel.ExchangeDeclare(RabbitClient.Exchange, ExchangeType.Topic, true);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("broker not reachable: " + ex.Message);
            }

            using (var client = new RabbitClient(settings, null, new ConsoleErrorLogger()))
            {
                client.EnqueueMessage("{\"Example\":\"hello\"}", "example");
                Console.WriteLine("enqueued: Count {0}, IsConnected {1}", client.Count, client.IsConnected);
                var watch = Stopwatch.StartNew();
                while (!client.IsEmpty && watch.Elapsed < TimeSpan.FromSeconds(10))
                {
                    Thread.Sleep(100);
                }
                Console.WriteLine("after {0:0.0} s: Count {1}, IsConnected {2}", watch.Elapsed.TotalSeconds, client.Count, client.IsConnected);
            }
        }
    }
}
