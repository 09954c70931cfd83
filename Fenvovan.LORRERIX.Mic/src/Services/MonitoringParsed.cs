/*
 * Turns one raw measurement into a structure with four parts: a status block, internal values, the
 * public monitoring output and the error list. Machine state fields are read from the
 * measurement's data dictionary, where a few keys are required and the rest default. They are
 * combined through Helpers into a machine status and technology. The active operator is looked up
 * from the operator service at the measurement timestamp. Split produces a copy with a new public
 * part while sharing the other three parts with the original.
 */
using Fenvovan.LORRERIX.Mic.Constants;
using Fenvovan.LORRERIX.Mic.Dto;
using Fenvovan.LORRERIX.Mic.DtoOut;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.Mic.Services
{
	public class MonitoringParsed
	{
		public readonly MonitoringOut Public;
		public readonly MonitoringStatus Status;
		public readonly MonitoringInternal Internal;
		public readonly List<Error> Errors;

		public MonitoringParsed Split(DateTime startTime)
		{
			// Only the public part is replaced; Status, Internal and Errors are the same objects
			// as in this instance.
			return new MonitoringParsed(this,this.Public.Split(startTime));
		}

		private long GetManualOverride(Dictionary<string, object> machineData)
        {
			if (machineData.ContainsKey("ManualOverrideAuto"))
            {
				// The auto value is divided by 10 with integer division, so 1005 becomes 100. It
				// must hold a boxed long, otherwise the unboxing cast throws.
				return (long)machineData["ManualOverrideAuto"]/10L;
            }
			return Helpers.Get<long>(machineData, "ManualOverride", 0);
        }

		/// <summary>
		/// Field initializers run before the constructor body, so this array is ready when the
		/// counters are built below.
		/// </summary>
		public readonly string[] counterFields = { "ElapsedTimeDelta", "PiercePointsDelta", "CuttingLengthDelta", "CuttingTimeDelta", "MarkingTimeDelta" };

		private MonitoringParsed(MonitoringParsed original, MonitoringOut publicPart)
		{
			Public = publicPart;
			Status = original.Status;
			Internal = original.Internal;
			Errors = original.Errors;
		}

		public MonitoringParsed(Measurement measurement, IStateService<OperatorLoggedInData> operatorService, IUuidGenerator uuidGenerator, string customerCode)
		{
			var machineData = measurement.Data;

			var errorState = Helpers.IsErrorState(measurement.Errors, StatusCode.Error);

			// Process, ProcessStatus, OpMode, OpModeState and CycleStart are read with the indexer
			// and must be present. CycleStart must also be a boxed bool; the other keys fall back
			// to defaults.
			var process = EnumHelpers.SafeCast<Process>(machineData["Process"]);
			var processStatus = EnumHelpers.SafeCast<ProcessStatus>(machineData["ProcessStatus"]);
			var processMode = (int) Helpers.Get<long>(machineData, "ProcessMode", 0);
			var opMode = EnumHelpers.SafeCast<OpMode>(machineData["OpMode"]);
			var opModeState = EnumHelpers.SafeCast<OpModeState>(machineData["OpModeState"]);

			var cycleStart = (bool) machineData["CycleStart"];
			var locked = Helpers.Get<bool>(machineData, "MachineIsLocked", false);
			var programInProgress = Helpers.Get<bool>(machineData, "ProgramInProgress", false);
			var limitTo20Perc = Helpers.Get<bool>(machineData, "SpeedLimit", false);
			var inchActive = Helpers.Get<bool>(machineData, "InchActive", false);

			var isHoming = opMode == OpMode.HomeAxes;

			var filename = Helpers.Get<string>(machineData, "Filename", null);
			var partName = Helpers.Get<string>(machineData, "PartName", null);
			var programInstanceId = Helpers.Get<string>(machineData, "ProgramInstanceId", null);

			var reloadNeeded = measurement.ReloadNeeded;
			var ts = DateTime.SpecifyKind(measurement.Timestamp, DateTimeKind.Utc);
			var duration = measurement.Duration;
			// The drill types become an empty list when the configuration or its DrillType is
			// null.
			var drillTypes = measurement.MachineConfiguration?.DrillType ?? new List<int>();

			var rawDrillGu = Helpers.Get<Newtonsoft.Json.Linq.JObject>(machineData, "DrillGu", null);
			// DrillGu is only converted when the data holds a JObject under that key; otherwise it
			// stays null.
			var drillGu = rawDrillGu?.ToObject<DrillGu>();

			var machineStatus = Helpers.GetStatusType(errorState, processStatus, cycleStart, opMode, opModeState, process, drillTypes, programInProgress, drillGu);
			var technology = Helpers.GetTechnology(machineStatus, process);

			var manual = opMode == OpMode.Manual;
			var partProgram = new PartProgramOut(filename, partName, programInstanceId);

			// Each counter key drops the "Delta" suffix, so "ElapsedTimeDelta" becomes
			// "ElapsedTime". A missing field becomes 0.0.
			var counters = counterFields.ToDictionary(x => x.Replace("Delta", ""), x => Helpers.Get(machineData, x, 0.0));

			var plasmaCurrent = Helpers.Get<long>(machineData, "PlasmaCurrent", 0);
			var manualOverride = GetManualOverride(machineData);

			var programEnd = Helpers.Get<bool>(machineData, "ProgramEnd", false);

						Status = new MonitoringStatus(uuidGenerator, machineStatus, manual, technology, locked, isHoming, limitTo20Perc, process, processMode, reloadNeeded);

			Internal = new MonitoringInternal(measurement, inchActive, plasmaCurrent, manualOverride, programEnd);

			// The end time is the start plus Duration seconds, for example 10:00:00 plus 5 gives
			// 10:00:05. The operator is the last one logged in strictly before ts, or null.
			Public = new MonitoringOut("machine_status",
				MessageVersions.Monitoring,
				measurement.MachineId,
				customerCode,
				MessageState.START,
				null,
				ts,
				ts + TimeSpan.FromSeconds(duration),
				Status.MachineStatus,
				partProgram,
				counters,
				operatorService.GetActive(ts),
				0,
				locked,
				programInProgress,
				inchActive,
				reloadNeeded);

			Errors = measurement.Errors;
		}
	}
}
