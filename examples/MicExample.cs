/*
 * Reads the file line by line, splits each line at its first space into a routing key and a JSON
 * body, and hands both to a Dispatcher. A single PrintingClient serves as the message sink, the
 * metrics HTTP target and the error logger, so everything the Dispatcher and MetricsReporter emit
 * ends up on the console.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Fenvovan.LORRERIX.Mic;
using Fenvovan.LORRERIX.Mic.Processors;
using Fenvovan.LORRERIX.Mic.Services;
using Newtonsoft.Json;

namespace Examples
{
    /// <summary>
    /// Feeds the lines of a file ("measurement", "event" or "ipc_monitoring", a space, then the JSON
    /// message) through a Dispatcher and prints what it publishes, then the metrics report.
    /// </summary>
    public static class MicExample
    {
        private class PrintingClient : IMicMessageClient, IHttpClient, IMicErrorLogger
        {
            public void EnqueueMessage(string data, string routingKey) => Console.WriteLine(routingKey + " " + data);
            public void Post(Dictionary<string, object> data) => Console.WriteLine("metrics " + JsonConvert.SerializeObject(data));
            public void Log(string message) => Console.Error.WriteLine(message);
            public void Log(string message, Exception ex) => Console.Error.WriteLine(message + " " + ex);
        }

        public static void Run(string file)
        {
            var client = new PrintingClient();
            using (var metrics = new MetricsReporter(client, client, "machine-cn", "4711"))
            {
                var dispatcher = new Dispatcher(client, metrics, "4711", "bWFjaGluZS1jbg==", TimeSpan.FromMinutes(1));
                foreach (var line in File.ReadAllLines(file))
                {
                    // Blank lines are skipped. Every other line needs a space: "event {..}" gives
                    // the key event and the body {..}, while a line without a space makes
                    // Substring(0, -1) throw.
                    if (line.Trim().Length == 0) continue;
                    int space = line.IndexOf(' ');
                    dispatcher.EnqueueMessage(line.Substring(space + 1), line.Substring(0, space));
                }
                // Reports the metrics once, stamped with the current time, before the using block
                // disposes the reporter.
                metrics.ReportDataMessage(DateTime.UtcNow);
            }
        }
    }
}
