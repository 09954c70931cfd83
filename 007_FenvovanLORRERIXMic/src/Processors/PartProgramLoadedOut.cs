using Fenvovan.LORRERIX.Mic.Dto;
using System;

namespace Fenvovan.LORRERIX.Mic.Processors
{
	/// <summary>
	/// Record of a loaded part program; it needs CreationDate and Filename in the event data.
	/// </summary>
	public class PartProgramLoadedOut
	{
		public string MessageType => "PartProgramLoaded";

		public string MessageVersion => "1.1.1";

		public string MachineId { get; }
		public DateTime Timestamp { get; }
		public string Filename { get; }

		public PartProgramLoadedOut(Event eventMessage)
		{
			MachineId = eventMessage.MachineId;
			Timestamp = DateTime.SpecifyKind((DateTime)eventMessage.Data["CreationDate"], DateTimeKind.Utc);
			Filename = (string)eventMessage.Data["Filename"];
		}
	}
}
