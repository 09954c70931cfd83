/*
 * Wraps an operator-login event as an outgoing message, extracting the operator name and login
 * time into OperatorLoggedInData, which EventProcessor stores for its operator lookups.
 */
using Fenvovan.LORRERIX.Mic.Constants;
using System;
using Fenvovan.LORRERIX.Mic.Dto;
using Fenvovan.LORRERIX.Mic.DtoOut;

namespace Fenvovan.LORRERIX.Mic.Processors
{

	public class OperatorOut
	{
		public string MessageType => "OperatorLoggedIn";

		public string MessageVersion => MessageVersions.EventOperatorLogin;

		public string CustomerCode { get; }

		public string MachineId { get; }
		public OperatorLoggedInData Data { get; }

		public OperatorOut(Event eventMessage)
		{
			MachineId = eventMessage.MachineId;

			// Operator must be present; the event's CreationDate is marked UTC without being
			// converted.
			Data = new OperatorLoggedInData(
				(string)eventMessage.Data["Operator"],
				DateTime.SpecifyKind(eventMessage.CreationDate, DateTimeKind.Utc));
		}
	}
}
