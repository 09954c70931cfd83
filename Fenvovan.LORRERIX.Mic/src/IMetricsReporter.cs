/*
 * Metrics contract that counts processed messages per queue name and records timestamps for
 * monitoring, job and data messages.
 */
using System;

namespace Fenvovan.LORRERIX.Mic
{
    public interface IMetricsReporter
    {
        void IncreaseProcessedMessagesCounter(string queueName);
        void MonitoringProcessed(DateTime messageTimestamp);
        void JobProcessed(DateTime messageTimestamp);

        void ReportDataMessage(DateTime sendTimestamp);
    }
}
