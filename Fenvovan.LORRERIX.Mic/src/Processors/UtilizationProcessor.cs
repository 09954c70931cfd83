using Fenvovan.LORRERIX.Mic.DtoOut;
using Fenvovan.LORRERIX.Mic.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenvovan.LORRERIX.Mic.Processors
{
    /// <summary>
    /// Sums the measurements into time slots of UtilPeriod, aligned to multiples of the period (a
    /// period of 15 min gives 10:00, 10:15, ...). A slot is published when the first measurement past
    /// its end arrives; slots without measurements are not published.
    /// </summary>
    public class UtilizationProcessor : IMessageProcessor<MonitoringParsed>
    {
        public readonly IMicMessageClient MessageClient;
        public readonly IMetricsReporter MetricsReporter;
        public readonly IStateService<OperatorLoggedInData> OperatorService;
        public readonly JsonSerializerSettings JsonSerializerSettings;
        public readonly string UtilizationRoutingKey;
        public readonly TimeSpan UtilPeriod;

        public DateTime SlotStart;
        private FullStatus _slotStatus;
        private MonitoringCounters _slotCounters;

        public DateTime SlotEnd => SlotStart + UtilPeriod;

        public UtilizationProcessor(IMicMessageClient messageClient, IMetricsReporter metricsReporter, IStateService<OperatorLoggedInData> operatorService, JsonSerializerSettings jsonSerializerSettings, string cnBase64, TimeSpan utilPeriod)
        {
            MessageClient = messageClient;
            MetricsReporter = metricsReporter;
            OperatorService = operatorService;
            JsonSerializerSettings = jsonSerializerSettings;
            UtilizationRoutingKey = cnBase64 + ".utilization";
            UtilPeriod = utilPeriod;
        }

        public void ProcessMessage(MonitoringParsed currentMessage)
        {
            var start = currentMessage.Public.EventTimestampStart;
            var end = currentMessage.Public.TimestampCurrent;

            if (_slotStatus == null)
            {
                OpenSlot(new DateTime(start.Ticks - start.Ticks % UtilPeriod.Ticks, DateTimeKind.Utc));
            }
            else if (start >= SlotEnd)
            {
                SendSlot();
                OpenSlot(new DateTime(start.Ticks - start.Ticks % UtilPeriod.Ticks, DateTimeKind.Utc));
            }

            // A measurement reaching over the slot end counts in each slot with the part inside it;
            // its counters go to the slot it ends in.
            while (end > SlotEnd)
            {
                _slotStatus.UpdateJob(currentMessage, currentMessage.Public.GetDuration(SlotStart, SlotEnd));
                SendSlot();
                OpenSlot(SlotEnd);
            }
            _slotStatus.UpdateJob(currentMessage, currentMessage.Public.GetDuration(SlotStart, SlotEnd));
            foreach (var counter in currentMessage.Public.Counters)
            {
                _slotCounters.Add(counter.Key, counter.Value);
            }
        }

        private void OpenSlot(DateTime slotStart)
        {
            SlotStart = slotStart;
            _slotStatus = new FullStatus();
            _slotCounters = new MonitoringCounters(new Dictionary<string, double>());
        }

        private void SendSlot()
        {
            var message = new UtilizationOut
            {
                MachineId = _slotStatus.LastMessage.Public.MachineId,
                TimestampStart = SlotStart,
                TimestampEnd = SlotEnd,
                States = _slotStatus.States().Select(x => StateJobOut.FromStateOut(x)).ToList(),
                Counters = _slotCounters.Counters,
                // The operator who logged in during the slot, else the one logged in before it.
                Operator = OperatorService.GetInInterval(SlotStart, SlotEnd) ?? OperatorService.GetActive(SlotStart)
            };
            MessageClient.EnqueueMessage(JsonConvert.SerializeObject(message, JsonSerializerSettings), UtilizationRoutingKey);
            MetricsReporter.IncreaseProcessedMessagesCounter("utilization_count");
        }
    }
}
