/*
 * Turns the stream of monitoring messages into job reports by tracking one active Job at a time. A
 * message with a program in progress starts a job if none is active, otherwise updates it and,
 * whenever its one-minute WatchDog reports the interval has passed, publishes an in-progress
 * report. The first message without a program in progress ends the job with a completed or failed
 * status, publishes it and clears ActiveJob. A job in which every message passed to it was homing
 * is never published.
 */
using Fenvovan.LORRERIX.Mic.Constants;
using Fenvovan.LORRERIX.Mic.DtoOut;
using Fenvovan.LORRERIX.Mic.Services;
using Newtonsoft.Json;
using System;

namespace Fenvovan.LORRERIX.Mic.Processors
{
    public class JobProcessor : IMessageProcessor<MonitoringParsed>
    {
        private WatchDog _watchDog;
        public readonly IStateService<OperatorLoggedInData> OperatorService;
        public readonly string JobRoutingKey;
        public Job ActiveJob;
        public readonly IMicMessageClient _messageClient;
        public readonly IMetricsReporter _metricsReporter;
        public readonly JsonSerializerSettings JsonSerializerSettings;

        public JobProcessor(IMicMessageClient messageClient, IMetricsReporter metricsReporter, IStateService<OperatorLoggedInData> operatorService, JsonSerializerSettings jsonSerializerSettings, string cnBase64)
        {
            OperatorService = operatorService;
            JsonSerializerSettings = jsonSerializerSettings;
            _messageClient = messageClient;
            _metricsReporter = metricsReporter;
            // Reports are enqueued under this key, so a base of "abc" gives "abc.job".
            JobRoutingKey = cnBase64 + ".job";
        }

        public void ProcessMessage(MonitoringParsed currentMessage)
        {
            var currentMessageDuration = currentMessage.Public.GetDuration();

            var isJobInProgress = currentMessage.Public.ProgramInProgrees;

            // There is no active job
            if (ActiveJob == null)
            {
                // No active job, no job in progress. Nothing to do
                if (!isJobInProgress)
                {
                    return;
                }

                // No active job, but a job is in progress. Create new job, update it with data, start watchdog timer
                else
                {
                    // The operator is looked up once, at the job's start timestamp, and kept for
                    // the whole job.
                    ActiveJob = new Job(currentMessage, currentMessageDuration, OperatorService.GetActive(currentMessage.Public.EventTimestampStart));
                    // The constructor does not call Update, so the first message is passed to
                    // Update here to enter the aggregates.
                    ActiveJob.Update(currentMessage, currentMessageDuration);
                    _watchDog = new WatchDog(TimeSpan.FromMinutes(1));
                    return;
                }
            }

            // There is an active job but no job in progress. Finish job
            if (!isJobInProgress)
            {
                // The ending message is only read for its ProgramEnd flag; it is not added to the
                // job's data.
                var status = GetJobStatus(false, currentMessage);
                var jobOutFinished = ActiveJob.CreateJobOut(status);

                if (!ActiveJob.IsOnlyHoming)
                {
                    SendJob(jobOutFinished);
                }
                // Cleared even when nothing was sent, so the next in-progress message starts a new
                // job.
                ActiveJob = null;
                return;
            }

            // Job is in progress. Update active job
            ActiveJob.Update(currentMessage, currentMessageDuration);

            // Publish progress updates periodically
            if (_watchDog.IsOutsideWatchInterval())
            {
                if (!ActiveJob.IsOnlyHoming)
                {
                    var status = GetJobStatus(true, currentMessage);
                    var jobOut = ActiveJob.CreateJobOut(status);
                    SendJob(jobOut);
                }
                // A fresh one-minute WatchDog follows every elapsed interval, whether or not a
                // report was sent.
                _watchDog = new WatchDog(TimeSpan.FromMinutes(1));
            }
        }

        public void SendJob(JobOut message)
        {
            string serializedMessage = JsonConvert.SerializeObject(message, this.JsonSerializerSettings);
            _messageClient.EnqueueMessage(serializedMessage, JobRoutingKey);
            // The job's end time is its start plus ActualTime seconds: a start of 10:00:00 with
            // ActualTime 90 reports 10:01:30.
            _metricsReporter.JobProcessed(message.Timestamp + TimeSpan.FromSeconds((double)message.ActualTime));
            _metricsReporter.IncreaseProcessedMessagesCounter("job_count");
        }

        private string GetJobStatus(bool isJobInProgress, MonitoringParsed lastMessage)
        {
            if (isJobInProgress)
            {
                return JobStatus.JobStatusInProgress;
            }

            // With no program in progress, ProgramEnd on the last message decides between
            // completed and failed.
            if (lastMessage.Internal.ProgramEnd)
            {
                return JobStatus.JobStatusCompleted;
            }
            return JobStatus.JobStatusFailed;
        }
      }
}
