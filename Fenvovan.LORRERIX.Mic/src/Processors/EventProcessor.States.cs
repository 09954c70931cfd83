using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

using Fenvovan.LORRERIX.Mic.Constants;
using Fenvovan.LORRERIX.Mic.Dto;

namespace Fenvovan.LORRERIX.Mic.Processors
{
	public class ConsumablesResetOut
	{
		public string MessageType => "ConsumablesReset";

		public string MessageVersion => MessageVersions.ConsumablesReset;

		public string MachineId { get; }
		public DateTime Timestamp { get; }
		public Dictionary<string, object> Data { get; }

		public ConsumablesResetOut(Event eventMessage)
		{
			MachineId = eventMessage.MachineId;
			Timestamp = DateTime.SpecifyKind(eventMessage.CreationDate, DateTimeKind.Utc);
			Data = eventMessage.Data;
		}
	}

	/// <summary>
	/// Consumables resets are published as they come; idle reasons and part programs serve lookups
	/// in the same way as operator logins.
	/// </summary>
	public partial class EventProcessor
	{
		public void ProcessConsumablesReset(Event eventMessage)
		{
			var serializedOut = JsonConvert.SerializeObject(new ConsumablesResetOut(eventMessage));
			MessageClient.EnqueueMessage(serializedOut, CnBase64 + ".event_consumablesreset");
			MerticsReporter.IncreaseProcessedMessagesCounter("event_consumablesreset_count");
		}

		EventIdleReasonData IStateService<EventIdleReasonData>.GetActive(DateTime dateTime)
		{
			// The idle time that covers dateTime, the latest one if several do.
			return IdleReasons.LastOrDefault(x => x.TimestampStart <= dateTime && dateTime < x.TimestampEnd);
		}

		EventIdleReasonData IStateService<EventIdleReasonData>.GetInInterval(DateTime start, DateTime end)
		{
			// The first idle time that overlaps the interval.
			return IdleReasons.FirstOrDefault(x => x.TimestampStart < end && x.TimestampEnd > start);
		}

		PartProgramLoadedOut IStateService<PartProgramLoadedOut>.GetActive(DateTime dateTime)
		{
			return PartPrograms.TakeWhile(x => x.Timestamp < dateTime).LastOrDefault();
		}

		PartProgramLoadedOut IStateService<PartProgramLoadedOut>.GetInInterval(DateTime start, DateTime end)
		{
			var f = PartPrograms.SkipWhile(x => x.Timestamp < start).FirstOrDefault();
			return (f == null || f.Timestamp > end) ? null : f;
		}
	}
}
