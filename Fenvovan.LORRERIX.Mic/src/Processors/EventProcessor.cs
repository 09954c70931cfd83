/*
 * Handles incoming events by type and keeps their results as in-memory, time-ordered state.
 * Idle-time events are serialized and published on the "<cnBase64>.event_idlereason" key with a
 * metrics count. Operator logins and part-program loads are only appended to lists. The operator
 * list then backs the IStateService lookups that measurement parsing uses to attach the active
 * operator.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Newtonsoft.Json;

using Fenvovan.LORRERIX.Mic.Dto;


using Fenvovan.LORRERIX.Mic.DtoOut;

namespace Fenvovan.LORRERIX.Mic.Processors
{
	public partial class EventProcessor : IMessageProcessor<Event>, IStateService<EventIdleReasonData>, IStateService<OperatorLoggedInData>, IStateService<PartProgramLoadedOut>
	{
		public readonly IMicMessageClient MessageClient;
		public readonly IMetricsReporter MerticsReporter;
		public readonly string CnBase64;
		public readonly string RoutingKeyIdleReason;
		public readonly List<EventIdleReasonData> IdleReasons = new List<EventIdleReasonData>();
		public readonly List<OperatorLoggedInData> Operators = new List<OperatorLoggedInData>();
		public readonly List<PartProgramLoadedOut> PartPrograms = new List<PartProgramLoadedOut>();

		public EventProcessor(IMicMessageClient messageClient, IMetricsReporter metricsReporter, string cnBase64)
		{
			MessageClient = messageClient;
			MerticsReporter = metricsReporter;
			CnBase64 = cnBase64;

			// The routing key is fixed at construction, so every idle reason goes to the topic
			// derived from this cnBase64.
			RoutingKeyIdleReason = CnBase64 + ".event_idlereason";
		}

		public void ProcessMessage(Event eventMessage)
		{
			// Event types without a case are ignored.
			switch (eventMessage.EventType)
			{
				case EventType.ConsumablesReset:
					ProcessConsumablesReset(eventMessage);
					break;
				case EventType.IdleTimeCaptured:
					ProcessIdleTimeCaptured(eventMessage);
					break;
				case EventType.OperatorLoggedIn:
					ProcessOperatorLoggedIn(eventMessage);
					break;
				case EventType.PartProgramLoaded:
					ProcessPartProgramLoaded(eventMessage);
					break;
				default:
					break;
			}
		}

		public void ProcessIdleTimeCaptured(Event eventMessage)
		{
			var parsedEvent = new EventIdleOut(eventMessage);
			IdleReasons.Add(parsedEvent.Data);
			// Serialized with JsonConvert's default settings, not the shared serializer settings
			// used by the other processors.
			var serializedOut = JsonConvert.SerializeObject(parsedEvent);
			MessageClient.EnqueueMessage(serializedOut, RoutingKeyIdleReason);
			MerticsReporter.IncreaseProcessedMessagesCounter("event_idlereason_count");
		}

		public void ProcessOperatorLoggedIn(Event eventMessage)
		{
			var operatorData = new OperatorOut(eventMessage);
			Operators.Add(operatorData.Data);
		}

		public void ProcessPartProgramLoaded(Event eventMessage)
		{
			var partProgramData = new PartProgramLoadedOut(eventMessage);
			PartPrograms.Add(partProgramData);
		}

		OperatorLoggedInData IStateService<OperatorLoggedInData>.GetActive(DateTime dateTime)
		{
			// TakeWhile stops at the first login not strictly before dateTime, so the list must be
			// in ascending login order. With logins at 08:00 and 10:00, a query at 09:00 returns
			// the 08:00 operator. A query at exactly 08:00, or an empty list, returns null.
			return Operators.TakeWhile(x => x.TimestampLogin < dateTime).LastOrDefault();
		}

		OperatorLoggedInData IStateService<OperatorLoggedInData>.GetInInterval(DateTime start, DateTime end)
		{
			// Finds the first login at or after start; the result is kept only if it is not after
			// end. With logins at 08:00 and 10:00, the interval 09:00–11:00 yields 10:00, while
			// 09:00–09:30 yields null.
			var f = Operators.SkipWhile(x => x.TimestampLogin < start).FirstOrDefault();
			if (f == null)
			{
				return null;
			}
			else if (f.TimestampLogin > end)
			{
				return null;
			}
			else
			{
				return f;
			}
		}
	}
}
