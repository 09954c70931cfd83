/*
 * Wraps a machine's monitoring status in a JSON envelope and enqueues it on the "ipc_monitoring"
 * stream. The envelope holds the message type name, the capability version, the client's machine
 * id and computer name, and a UTC timestamp.
 */
using Fenvovan.LORRERIX.DataAcquiring;
using Fenvovan.LORRERIX.DataAcquiring.Json;
using Fenvovan.LORRERIX.DataAcquiring.Status;
using System;
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.WelraTo {
	public class MessageClientHelper {
		public readonly IMessageClient messageClient;
		public readonly IVersion MachineCapabilities;

		public MessageClientHelper(IVersion machineCapabilities) {
			MachineCapabilities = machineCapabilities;
		}


		/// <summary>
		/// Takes the client as a parameter, so the readonly messageClient field is not used here.
		/// </summary>
		public void OnMessage(IMachineMonitoringStatus machineMonitoringStatus, IMessageClient messageClient, MonitoringMessageType messageType) {
			var data = machineMonitoringStatus.GetData();

			var jsonObject = new JsonBuilder(new Dictionary<string, object>() {
				{ "MessageType", messageType.ToString() },
				{ "Version", MachineCapabilities.Version },
				{ "MachineId", messageClient.MachineId },
				{ "ComputerName", messageClient.ComputerName },
				{ "Timestamp", DateTime.UtcNow },
				{ "Data", data },
			});
			var json = jsonObject.ToJson();

			messageClient.EnqueueMessage(json, @"ipc_monitoring");
		}
	}
}
