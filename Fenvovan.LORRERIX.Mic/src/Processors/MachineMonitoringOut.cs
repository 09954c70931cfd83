/*
 * Outgoing machine monitoring message; the dynamic members carry whatever structure the incoming
 * data held, unchanged.
 */
using System;
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.Mic.Processors
{
	public class MachineMonitoringOut
	{
		public string MachineId { get; set; }

		public string ComputerName { get; set; }

		public DateTime Timestamp { get; set; }

		public List<object> MachineAssemblyInfo { get; set; }

		public string Type { get; set; }

		public dynamic Version { get; set; }

		public dynamic Disk { get; set; }

		public dynamic DeviceStatus { get; set; }

		public dynamic Functionalities { get; set; }

		public bool RestartNeeded { get; set; }
	}
}
