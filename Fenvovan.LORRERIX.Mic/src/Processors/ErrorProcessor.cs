using Fenvovan.LORRERIX.Mic.Dto;
using Fenvovan.LORRERIX.Mic.Services;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Fenvovan.LORRERIX.Mic.Processors
{
    /// <summary>
    /// Follows the controller errors of each measurement: an error not seen before is published as
    /// START, an error gone from the list as END, both at the start of the measurement.
    /// </summary>
    public class ErrorProcessor : IMessageProcessor<MonitoringParsed>
    {
        public readonly IMicMessageClient MessageClient;
        public readonly IMetricsReporter MetricsReporter;
        public readonly IUuidGenerator UuidGenerator;
        public readonly JsonSerializerSettings JsonSerializerSettings;
        public readonly string ErrorRoutingKey;
        public readonly List<ErrorOut> ActiveErrors = new List<ErrorOut>();

        public ErrorProcessor(IMicMessageClient messageClient, IMetricsReporter metricsReporter, IUuidGenerator uuidGenerator, JsonSerializerSettings jsonSerializerSettings, string cnBase64)
        {
            MessageClient = messageClient;
            MetricsReporter = metricsReporter;
            UuidGenerator = uuidGenerator;
            JsonSerializerSettings = jsonSerializerSettings;
            ErrorRoutingKey = cnBase64 + ".error";
        }

        public void ProcessMessage(MonitoringParsed currentMessage)
        {
            var timestamp = currentMessage.Public.EventTimestampStart;

            foreach (var ended in ActiveErrors.Where(x => !currentMessage.Errors.Any(e => IsSame(x.Error, e))).ToList())
            {
                ActiveErrors.Remove(ended);
                ended.End(timestamp);
                SendError(ended);
            }

            // The same error listed twice is one error.
            foreach (var error in currentMessage.Errors.Where(e => !ActiveErrors.Any(x => IsSame(x.Error, e))))
            {
                var started = new ErrorOut(currentMessage.Public.MachineId, UuidGenerator.Generate(), timestamp, error);
                ActiveErrors.Add(started);
                SendError(started);
            }
        }

        private static bool IsSame(Error e1, Error e2)
        {
            return e1.Code == e2.Code && e1.Class == e2.Class && e1.IsCnc == e2.IsCnc &&
                e1.d0 == e2.d0 && e1.d1 == e2.d1 && e1.s0 == e2.s0;
        }

        public void SendError(ErrorOut message)
        {
            MessageClient.EnqueueMessage(JsonConvert.SerializeObject(message, JsonSerializerSettings), ErrorRoutingKey);
            MetricsReporter.IncreaseProcessedMessagesCounter("error_count");
        }
    }
}
