/*
 * Builds the outgoing idle-reason message from an idle-time event, pairing the event's machine id
 * with start, end, reason text and reason id. Only EventProcessor's idle-time path creates it
 * here, and the idle-reason data is also kept as state.
 */
using Fenvovan.LORRERIX.Mic.Constants;
using System;
using Fenvovan.LORRERIX.Mic.Dto;


namespace Fenvovan.LORRERIX.Mic.Processors
{
	public class EventIdleReasonData
	{
		public DateTime TimestampStart { get; }

		public DateTime TimestampEnd { get; }

		public string IdleReason { get; }

		public long IdleReasonId { get; }

		public EventIdleReasonData(DateTime timestampStart, DateTime timestampEnd, string idleReason, long idleReasonId)
		{
			TimestampStart = timestampStart;
			TimestampEnd = timestampEnd;
			IdleReason = idleReason;
			IdleReasonId = idleReasonId;
		}
	}

	public class EventIdleOut
	{
		public string MessageType => "EventIdleReason";

		public string MessageVersion => MessageVersions.EventIdleReason;

		public string MachineId { get; }
		public EventIdleReasonData Data { get; }

		public EventIdleOut(Event eventMessage)
		{
			MachineId = eventMessage.MachineId;
			// The timestamps are only marked UTC, not converted. Start, end and reason id come
			// from Data and the text from Extended, and each stored value must cast to the target
			// type.
			Data = new EventIdleReasonData(
				DateTime.SpecifyKind((DateTime)eventMessage.Data["StartTimeStamp"], DateTimeKind.Utc),
				DateTime.SpecifyKind((DateTime)eventMessage.Data["EndTimeStamp"], DateTimeKind.Utc),
				(string)eventMessage.Extended["ReasonText"],
				(long)eventMessage.Data["ReasonId"]);
		}
	}
}
