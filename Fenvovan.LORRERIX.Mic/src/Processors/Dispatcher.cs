/*
 * Dispatcher implements the message client interface so that raw JSON tagged with a routing key
 * can be fed straight into the processing pipeline. It deserializes the payload into a
 * measurement, event or machine monitoring DTO and hands it to the matching processor. A single
 * EventProcessor both handles events and answers operator lookups, so logins seen in events shape
 * later measurement output. All processors publish through the messageClient given to the
 * constructor, not through the dispatcher itself.
 */
using System;
using Newtonsoft.Json;
using Fenvovan.LORRERIX.Mic.Dto;
using Fenvovan.LORRERIX.Mic.DtoOut;
using Fenvovan.LORRERIX.Mic.Services;

namespace Fenvovan.LORRERIX.Mic.Processors
{
	public class Dispatcher : IMicMessageClient
	{
		public readonly IMessageProcessor<Event> _eventProcessor;
		public readonly IMessageProcessor<Measurement> _plasmaSourceRemoteOnProcessor;

		public readonly IMessageProcessor<MonitoringParsed> _monitoringProcessor;
		public readonly IMessageProcessor<MonitoringParsed> _errorProcessor;
		public readonly IMessageProcessor<MonitoringParsed> _utilizationProcessor;
		public readonly IMessageProcessor<MonitoringParsed> _jobProcessor;
		public readonly IMessageProcessor<MachineMonitoring> _machineMonitoringProcessor;
		public readonly IStateService<OperatorLoggedInData> _operatorService;
		public readonly IUuidGenerator _uuidGenerator;

		private readonly JsonSerializerSettings _jsonSerializerSettings;

		public readonly string MachineId;
		public readonly string CnBase64;

		/// <summary>
		/// The same EventProcessor instance is stored as the event processor and as the operator
		/// service. The monitoring, utilization and job processors get that instance, so their
		/// operator lookups see every login event processed before the measurement.
		/// </summary>
		public Dispatcher(IMicMessageClient messageClient, IMetricsReporter metricsReporter, string machineId, string cnBase64, TimeSpan utilTimespan)
		{
			CnBase64 = cnBase64;
			MachineId = machineId;

			_uuidGenerator = new UuidGenerator();

			var eventProcessor = new EventProcessor(messageClient, metricsReporter, cnBase64);
			_operatorService = eventProcessor;
			_plasmaSourceRemoteOnProcessor = new PlasmaSourceRemoteOnProcessor(false, messageClient);
			_eventProcessor = eventProcessor;

			// One settings object is built here and shared by the processors and by the
			// deserialization in EnqueueMessage, so both sides use the same JSON conventions.
			_jsonSerializerSettings = JsonSerializerService.GetSerializerSettings();

			_monitoringProcessor = new MonitoringProcessor(messageClient, metricsReporter, _operatorService, _uuidGenerator, _jsonSerializerSettings, cnBase64);
			_errorProcessor = new ErrorProcessor(messageClient, metricsReporter, _uuidGenerator, _jsonSerializerSettings, cnBase64);
			_utilizationProcessor = new UtilizationProcessor(messageClient, metricsReporter, _operatorService, _jsonSerializerSettings, cnBase64, utilTimespan);
			_jobProcessor = new JobProcessor(messageClient, metricsReporter, _operatorService, _jsonSerializerSettings, cnBase64);
			_machineMonitoringProcessor = new MachineMonitoringProcessor(messageClient, metricsReporter, _jsonSerializerSettings, cnBase64);
		}

		/// <summary>
		/// One MonitoringParsed is built with a null customer code and passed to all four
		/// processors in this order (error, utilization, job, monitoring). The operator is resolved
		/// once here, at parse time.
		/// </summary>
		public void ProcessMeasurementMessage(Measurement measurement, IUuidGenerator uuidGenerator)
		{
			var parsed = new MonitoringParsed(measurement, _operatorService, uuidGenerator, null);

			_errorProcessor.ProcessMessage(parsed);
			_utilizationProcessor.ProcessMessage(parsed);
			_jobProcessor.ProcessMessage(parsed);
			_monitoringProcessor.ProcessMessage(parsed);
		}

		public void ProcessEventMessage(Event message)
		{
			_eventProcessor.ProcessMessage(message);
		}

		public void ProcessMachineMonitoringMessage(MachineMonitoring message)
		{
			_machineMonitoringProcessor.ProcessMessage(message);
		}

		/// <summary>
		/// The routing key picks the DTO type; for example "event" deserializes data as an Event
		/// and routes it to the event processor.
		/// </summary>
		public void EnqueueMessage(string data, string routingKey)
		{
			if (routingKey == "measurement")
			{
				var parsed = JsonConvert.DeserializeObject<Measurement>(data, _jsonSerializerSettings);
				ProcessMeasurementMessage(parsed, _uuidGenerator);
			}
			else if (routingKey == "event")
			{
				var parsed = JsonConvert.DeserializeObject<Event>(data, _jsonSerializerSettings);
				ProcessEventMessage(parsed);
			}
			else if (routingKey == "ipc_monitoring")
			{
				var parsed = JsonConvert.DeserializeObject<MachineMonitoring>(data, _jsonSerializerSettings);
				ProcessMachineMonitoringMessage(parsed);
			}
			else
			{
				// Any other key throws with the key and the raw payload in the message, and
				// nothing is processed.
				throw new Exception(routingKey + ":" + data);
			}
		}
	}
}
