using Fenvovan.LORRERIX.Mic.Dto;
using Fenvovan.LORRERIX.Mic.DtoOut;
using Fenvovan.LORRERIX.Mic.Services;
using Newtonsoft.Json;
using System;

namespace Fenvovan.LORRERIX.Mic.Processors
{
    /// <summary>
    /// Joins consecutive measurements of the same state into one monitoring interval: START when it
    /// opens, ACTIVE at least a minute apart while it lasts, END when a change or a gap splits it.
    /// Every message of an interval carries its counters summed since the start.
    /// </summary>
    public class MonitoringProcessor : IMessageProcessor<MonitoringParsed>
    {
        public readonly IMicMessageClient MessageClient;
        public readonly IMetricsReporter MetricsReporter;
        public readonly IStateService<OperatorLoggedInData> OperatorService;
        public readonly IUuidGenerator UuidGenerator;
        public readonly JsonSerializerSettings JsonSerializerSettings;
        public readonly string MonitoringRoutingKey;
        public readonly WatchDog WatchDog = new WatchDog(TimeSpan.FromMinutes(1));
        public MonitoringState State;

        public MonitoringProcessor(IMicMessageClient messageClient, IMetricsReporter metricsReporter, IStateService<OperatorLoggedInData> operatorService, IUuidGenerator uuidGenerator, JsonSerializerSettings jsonSerializerSettings, string cnBase64)
        {
            MessageClient = messageClient;
            MetricsReporter = metricsReporter;
            OperatorService = operatorService;
            UuidGenerator = uuidGenerator;
            JsonSerializerSettings = jsonSerializerSettings;
            MonitoringRoutingKey = cnBase64 + ".monitoring";
        }

        public void ProcessMessage(MonitoringParsed currentMessage)
        {
            if (State == null)
            {
                Open(currentMessage);
                return;
            }

            var splitReason = State.ShouldSplitMessage(currentMessage);
            if (splitReason == SplitReason.None)
            {
                // The counters of the interval are kept in the counters of its first message.
                var counters = new MonitoringCounters(State.MonitoringParsed.Public.Counters);
                foreach (var counter in currentMessage.Public.Counters)
                {
                    counters.Add(counter.Key, counter.Value);
                }
                State.ApplyNewMessage(currentMessage);

                if (WatchDog.IsOutsideWatchInterval())
                {
                    Send(State.LastParsed.Public.TimestampCurrent, MessageState.ACTIVE);
                }
                return;
            }

            // The interval ends with its last message. After a change the next one starts right
            // there, after a gap it starts with its own first message.
            var end = State.LastParsed.Public.TimestampCurrent;
            Send(end, MessageState.END);
            Open(splitReason == SplitReason.Change ? currentMessage.Split(end) : currentMessage);
        }

        private void Open(MonitoringParsed firstMessage)
        {
            State = new MonitoringState(firstMessage, UuidGenerator);
            Send(firstMessage.Public.TimestampCurrent, MessageState.START);
        }

        private void Send(DateTime end, MessageState messageState)
        {
            var message = State.MonitoringParsed.Public.ForSending(end, messageState, State.EventId);
            MessageClient.EnqueueMessage(JsonConvert.SerializeObject(message, JsonSerializerSettings), MonitoringRoutingKey);
            MetricsReporter.MonitoringProcessed(end);
            MetricsReporter.IncreaseProcessedMessagesCounter("monitoring_count");
            WatchDog.ResetWatch();
        }
    }
}
