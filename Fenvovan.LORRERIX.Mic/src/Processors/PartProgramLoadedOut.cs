using Fenvovan.LORRERIX.Mic.Constants;
using Fenvovan.LORRERIX.Mic.Dto;
using System;

namespace Fenvovan.LORRERIX.Mic.Processors
{
	/// <summary>
	/// Record of a loaded part program; it needs Filename in the event data and takes the event's CreationDate.
	/// </summary>
	public class PartProgramLoadedOut
	{
		public string MessageType => "PartProgramLoaded";

		public string MessageVersion => MessageVersions.EventPartProgram;

		public string MachineId { get; }
		public DateTime Timestamp { get; }
		public string Filename { get; }

		public PartProgramLoadedOut(Event eventMessage)
		{
			MachineId = eventMessage.MachineId;
			Timestamp = DateTime.SpecifyKind(eventMessage.CreationDate, DateTimeKind.Utc);
			Filename = (string)eventMessage.Data["Filename"];
		}
	}
}
