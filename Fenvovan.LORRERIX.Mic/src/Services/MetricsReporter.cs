/*
 * Reports the service's own activity to a remote endpoint every five minutes. Callers record
 * activity between reports through IncreaseProcessedMessagesCounter, MonitoringProcessed and
 * JobProcessed. ReportDataMessage packs these into one nested dictionary message, posts it through
 * IHttpClient and then starts a fresh count. The constructor sends a first report at once and
 * starts the timer; Dispose stops it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Timers;

namespace Fenvovan.LORRERIX.Mic.Services
{
    public class MetricsReporter : IMetricsReporter, IDisposable
    {
        private const string MESSAGE_TYPE = "globalcontroller.mic.status";
        private const string SOURCE_TYPE = "globalcontroller";

        public readonly IHttpClient HttpClient;
        public readonly IMicErrorLogger ErrorLogger;
        public readonly String CommonName;
        public readonly String CommissionNumber;

        /// <summary>
        /// Per-queue message counts since the last report; replaced with an empty dictionary after
        /// each report.
        /// </summary>
        Dictionary<string, int> QueueCounts = new Dictionary<string, int>();

        /// <summary>
        /// Both stay null until the first monitoring or job message, and are written as null in
        /// reports until then.
        /// </summary>
        Dictionary<string, double> LastMonitoring = null;
        Dictionary<string, double> LastJob = null;

        private readonly Timer _timer;

        public MetricsReporter(IHttpClient httpClient, IMicErrorLogger errorLogger, String commonName, String commisionNumber)
        {
            HttpClient = httpClient;
            ErrorLogger = errorLogger;
            CommonName = commonName;
            CommissionNumber = commisionNumber;

            // 300 seconds, the same span that each payload reports as "duration".
            double interval = new TimeSpan(0, 0, 300).TotalMilliseconds;

            // This report is sent before the timer starts, so the first one goes out during
            // construction, with no counts and null last-message data.
            ReportDataMessage(DateTime.UtcNow);

            _timer = new Timer(interval);
            _timer.Elapsed += (sender, args) =>
            {
                ReportDataMessage(DateTime.UtcNow);
            };
            _timer.Start();
        }

        public void IncreaseProcessedMessagesCounter(string queueName)
        {
            // TryGetValue leaves current at 0 for a new queue, so the first call stores 1.
            QueueCounts.TryGetValue(queueName, out int current);
            QueueCounts[queueName] = ++current;
        }

        public Dictionary<string, double> AsLastFormat(DateTime datetime)
        {
            // created is the time the message was stamped and received is now, both in epoch
            // seconds, so their difference shows how old the message was when processed.
            double created = ToEpoch(datetime);
            double received = ToEpoch(DateTime.UtcNow);
            return new Dictionary<string, double>() { { "created", created }, { "received", received } };
        }

        public void MonitoringProcessed(DateTime messageTimestamp)
        {
            LastMonitoring = AsLastFormat(messageTimestamp);
        }

        public void JobProcessed(DateTime messageTimestamp)
        {
            LastJob = AsLastFormat(messageTimestamp);
        }

        public void ReportDataMessage(DateTime sendTimestamp)
        {
            double timestamp = ToEpoch(sendTimestamp);

            Dictionary<string, object> shovelConfiguration = new Dictionary<string, object>()
            {
                { "value", new Dictionary<string, Object>() },
                { "vhost", "/" },
                { "component", ("TC2 without MXS") },
                { "name", "TC2 without MXS" },
            };

            Dictionary<string, object> shovelInfo = new Dictionary<string, object>()
            {
                { "status", "Running" },
                { "configuration", shovelConfiguration },
                { "timestamp", timestamp },
            };

            Dictionary<string, object> payloadMic = new Dictionary<string, object>()
            {
                { "shovel_info", shovelInfo },
                { "commission_number", CommissionNumber },
                { "last_monitoring", LastMonitoring },
                { "last_job", LastJob },
            };

            // Receival statistics are always sent as an empty object.
            Dictionary<string, object> intervalData = new Dictionary<string, object>();
            Dictionary<string, object> intervalMicData = new Dictionary<string, object>()
            {
                { "receival_statistics", intervalData },
                { "send_statistics", QueueCounts },
            };

            Dictionary<string, object> permanentData = new Dictionary<string, object>()
            {
                { "last_monitoring", LastMonitoring },
                { "last_job", LastJob },
            };

            Dictionary<string, object> payloadTcc = new Dictionary<string, object>()
            {
                { "interval_data", intervalMicData },
                { "permanent_data", permanentData },
            };

            // The tcc section is keyed by the commission number itself rather than by a fixed
            // name.
            Dictionary<string, object> payloadAggregation = new Dictionary<string, object>()
            {
                { CommissionNumber, payloadTcc },
            };

            Dictionary<string, object> payload = new Dictionary<string, object>()
            {
                { "mic", payloadMic },
                { "tcc", payloadAggregation },
                { "duration", 300 },
            };

            Dictionary<string, object> source = new Dictionary<string, object>()
            {
                { "type", SOURCE_TYPE },
                { "name", CommonName },
            };

            Dictionary<string, object> data = new Dictionary<string, object>()
            {
                { "source", source },
                { "time", timestamp },
            };

            Dictionary<string, object> message = new Dictionary<string, object>()
            {
                { "timestamp", new List<Dictionary<string, object>>() { data } },
                { "type", MESSAGE_TYPE },
                { "payload", payload },
            };

            try
            {
                HttpClient.Post(message);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("Cannot create or send message to CLM-SC.", ex);
            }

            // A new dictionary replaces the old one rather than clearing it, which leaves the one
            // already placed in the message intact. The reset happens whether or not the post
            // succeeded, so counts from a report that was not delivered are not sent again.
            QueueCounts = new Dictionary<string, int>();
        }

        public double ToEpoch(DateTime dateTime)
        {
            // DateTime subtraction ignores Kind, so the result is Unix seconds only for a UTC
            // input such as DateTime.UtcNow. Example: 1970-01-01 00:05:00 gives 300.
            TimeSpan t = dateTime - new DateTime(1970, 1, 1);
            return t.TotalSeconds;
        }
        public void Dispose()
        {
            _timer?.Stop();
            _timer?.Dispose();
        }
    }
}
