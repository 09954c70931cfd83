/*
 * Converts an incoming machine monitoring DTO into MachineMonitoringOut and publishes it as JSON
 * on the "<cnBase64>.machine_monitoring" key. Each published message increments
 * "machine_monitoring_count". The message type is translated through a fixed table, Version is
 * required, and the other data fields fall back to defaults when absent.
 */
using Fenvovan.LORRERIX.Mic.Dto;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.Mic.Processors
{
	public class MachineMonitoringProcessor : IMessageProcessor<MachineMonitoring>
	{
		public readonly IMicMessageClient MessageClient;
		public readonly IMetricsReporter MetricsReporter;
		public readonly JsonSerializerSettings JsonSerializerSettings;

		public readonly string CustomerCode;
		public readonly string MachineMonitoringRoutingKey;

		/// <summary>
		/// Only these five message types can be processed; an unlisted type makes the indexer
		/// lookup in ProcessMessage throw KeyNotFoundException before anything is sent.
		/// </summary>
		private readonly Dictionary<string, string> TypeMapping = new Dictionary<string, string>()
		{
			{"ServiceRestart", "restart"},
			{"Periodic", "periodic"},
			{"MxsUrlChanged", "mxs_url_changed"},
			{"ConfigurationUpdate", "configuration_update"},
			{"RestartNeeded", "restart_needed"}
		};

		public MachineMonitoringProcessor(
			IMicMessageClient messageClient,
			IMetricsReporter metricsReporter,
			JsonSerializerSettings jsonSerializerSettings,
			string cnBase64)
		{
			MessageClient = messageClient;
			MetricsReporter = metricsReporter;
			JsonSerializerSettings = jsonSerializerSettings;

			MachineMonitoringRoutingKey = cnBase64 + ".machine_monitoring";
		}

		public void ProcessMessage(MachineMonitoring parsedMessage)
		{
			// Version is read with the indexer and must be present. Disk, DeviceStatus and
			// Functionalities default to null and RestartNeeded to false when missing. The
			// timestamp is labelled UTC without conversion.
			var message = new MachineMonitoringOut
			{
				MachineId = parsedMessage.MachineId,
				Timestamp = DateTime.SpecifyKind(parsedMessage.Timestamp, DateTimeKind.Utc),
				MachineAssemblyInfo = parsedMessage.MachineAssemblyInfo,
				Type = TypeMapping[parsedMessage.MessageType],
				Version = parsedMessage.Data["Version"],
				Disk = Helpers.Get<dynamic>(parsedMessage.Data, "Disk", null),
				DeviceStatus = Helpers.Get<dynamic>(parsedMessage.Data, "DeviceStatus", null),
				Functionalities = Helpers.Get<dynamic>(parsedMessage.Data, "Functionalities", null),
				ComputerName = parsedMessage.ComputerName,
				RestartNeeded = Helpers.Get<bool>(parsedMessage.Data, "RestartNeeded", false)
			};

			SendMachineMonitoring(message);
		}

		public void SendMachineMonitoring(MachineMonitoringOut message)
		{
			// Uses the shared serializer settings from the constructor, so output follows the same
			// conventions as the dispatcher's input parsing.
			var data = JsonConvert.SerializeObject(message, this.JsonSerializerSettings);
			MessageClient.EnqueueMessage(data, MachineMonitoringRoutingKey);
			MetricsReporter.IncreaseProcessedMessagesCounter("machine_monitoring_count");
		}
	}
}
