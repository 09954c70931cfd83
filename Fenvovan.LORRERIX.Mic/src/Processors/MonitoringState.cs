/*
 * Tracks one running monitoring interval. It keeps the first parsed message, a start time and a
 * generated event id, plus the latest message applied. ShouldSplitMessage decides whether a new
 * message may extend the interval or must start a new one. It compares the message id with the
 * last message and compares status, part program, lock, reload flag and operator with the first.
 */
using Fenvovan.LORRERIX.Mic.Services;
using System;

namespace Fenvovan.LORRERIX.Mic.Processors
{
	public class MonitoringState
	{
		public readonly MonitoringParsed MonitoringParsed;
		public MonitoringParsed LastParsed { get; private set; }
		public readonly DateTime EventTimestampStart;
		public readonly string EventId;

		public MonitoringState(MonitoringParsed monitoringParsed, IUuidGenerator uuidGenerator)
		{
			MonitoringParsed = monitoringParsed;
			EventTimestampStart = monitoringParsed.Public.EventTimestampStart;
			EventId = uuidGenerator.Generate();
			LastParsed = monitoringParsed;
		}

		public void ApplyNewMessage(MonitoringParsed monitoringParsed)
		{
			// The gap check compares against whatever this last stored, so skipping this call for
			// a merged message makes the next consecutive message look like a gap.
			LastParsed = monitoringParsed;
		}

		public SplitReason ShouldSplitMessage(MonitoringParsed current)
		{
			// Comparisons below use the first message of the interval, not the latest, so a slow
			// drift is still caught against the start.
			var firstParsed = MonitoringParsed;
			if (firstParsed == null)
			{
				return SplitReason.None;
				
			}
			// Ids must be consecutive: last 41 and current 42 continues, but current 43 returns
			// Gap. This check runs before any change check, so a gap wins even when fields also
			// differ.
			if (LastParsed.Internal.MessageId != current.Internal.MessageId - 1)
			{
				return SplitReason.Gap;
			}
			if (firstParsed.Public.MachineStatus != current.Public.MachineStatus)
			{
				return SplitReason.Change;
			}
			if (firstParsed.Public.PartProgram.PartName != current.Public.PartProgram.PartName)
			{
				return SplitReason.Change;
			}
			if (firstParsed.Public.PartProgram.Filename != current.Public.PartProgram.Filename)
			{
				return SplitReason.Change;
			}
			if (firstParsed.Public.Locked != current.Public.Locked)
			{
				return SplitReason.Change;
			}
			if (firstParsed.Public.LorrerixReloadNeeded != current.Public.LorrerixReloadNeeded)
			{
				return SplitReason.Change;
			}
			// The null-conditional means two messages without an operator count as equal, while
			// operator versus no operator is a Change.
			if (firstParsed.Public.Operator?.Name != current.Public.Operator?.Name)
			{
				return SplitReason.Change;
			}
			return SplitReason.None;
		}
	}
}
