/*
 * Turns a configured function name into a Custom counter whose delegate, given a BaseCounter and a
 * BdeCollectorStep, computes one value per collection step. GetCustomCounter first looks the name
 * up in a table of delegates built from its own arguments. If the name is not in the table, it
 * falls back to named ICustomCounter classes wrapped by FromCustomCounter, and it throws for
 * anything else. The private helpers either read the step's raw PLC bytes through per-head
 * property definitions or combine values fetched with GetOrEvaluate. The static table is the only
 * shared state, and each call clears it so that the next call builds a fresh one.
 */
using System;
using System.Collections.Generic;

using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;

namespace Fenvovan.LORRERIX.DataAcquiring.Counters
{
    /// <summary>
    /// All members are static; callers use GetCustomCounter, FromCustomCounter and
    /// GetOpModeCalculation directly.
    /// </summary>
    public class HelperFunctions
    {
        /// <summary>
        /// Name-to-delegate table. It is null between calls, because GetCustomCounter builds it
        /// when null and resets it to null before returning, so its entries hold the arguments of
        /// the call that built it.
        /// </summary>
        private static Dictionary<string, Func<BaseCounter, BdeCollectorStep, Object>> _functions = null;

        /// <summary>
        /// Returns an empty list when no version layout is configured. Otherwise it returns one
        /// value per version part, in part order, read from the step's raw bytes. The loop runs to
        /// plcVersion.Count, so PlcVersionParts needs at least that many entries.
        /// </summary>
        private static List<Object> GetPlcVersion(BaseCounter c, BdeCollectorStep step, PlcVersion plcVersion)
        {
            if (plcVersion == null)
                return new EqualsList<object>();
            EqualsList<Object> plcVersionList = new EqualsList<object>();
            Byte[] rawData = step.MachineState.ReadedData;
            for (int i = 0; i < plcVersion.Count; i++)
                plcVersionList.Add(plcVersion.PlcVersionParts[i].GetValue(rawData));
            return plcVersionList;
        }
        /// <summary>
        /// Reports only plasma heads that are started or have their main relay on, each tagged with
        /// its index i. Idle heads are left out, and an empty list means no head is active. For
        /// example, with three heads where only head 1 has its relay on, the list holds a single
        /// PlasmaStatus with index 1.
        /// </summary>
        private static List<Object> GetPlasmaStatus(BaseCounter c, BdeCollectorStep step, Plasma plasma)
        {
            EqualsList<Object> statusList = new EqualsList<object>();
            Byte[] rawData = step.MachineState.ReadedData;
            for (int i = 0; i < plasma.Count; i++)
            {
                Boolean start = plasma.Start[i].GetBoolValue(rawData);
                Boolean mainRelayOn = plasma.MainRelay[i].GetBoolValue(rawData);
                // The analog current is read only for heads that pass this check.
                if (start || mainRelayOn)
                    statusList.Add(new PlasmaStatus(i,
                        (Int16)plasma.AnalogCurrent[i].GetValue(rawData),
                        start,
                        mainRelayOn));
            }
            return statusList;
        }
        /// <summary>
        /// Uses the same filter as the plasma status: a head appears only when started or with its
        /// flame on, and its index is kept so that gaps show which heads are inactive.
        /// </summary>
        private static List<Object> GetOxyStatus(BaseCounter c, BdeCollectorStep step, Oxy oxy)
        {
            EqualsList<Object> statusList = new EqualsList<object>();
            Byte[] rawData = step.MachineState.ReadedData;
            for (int i = 0; i < oxy.Count; i++)
            {
                Boolean start = oxy.Start[i].GetBoolValue(rawData);
                Boolean flameOn = oxy.FlameOn[i].GetBoolValue(rawData);
                if (start || flameOn)
                    statusList.Add(new OxyStatus(i, start, flameOn));
            }
            return statusList;
        }
        /// <summary>
        /// A laser head is reported when any of start, on or ready is set. Power and frequency are
        /// read for every head before the check, unlike the plasma current, which is read only for
        /// reported heads.
        /// </summary>
        private static List<Object> GetLaserStatus(BaseCounter c, BdeCollectorStep step, Laser laser)
        {
            EqualsList<Object> statusList = new EqualsList<object>();
            Byte[] rawData = step.MachineState.ReadedData;
            for (int i = 0; i < laser.Count; i++)
            {
                Boolean start = laser.Start[i].GetBoolValue(rawData);
                Boolean laserIsOn = laser.LaserIsOn[i].GetBoolValue(rawData);
                Boolean laserIsReady = laser.LaserIsReady[i].GetBoolValue(rawData);
                Double power = (Double)laser.Power[i].GetValue(rawData);
                Double frequency = (Double)laser.Frequency[i].GetValue(rawData);
                if (start || laserIsOn || laserIsReady)
                    statusList.Add(new LaserStatus(i,
                        power,
                        start,
                        laserIsOn,
                        laserIsReady,
                        frequency));
            }
            return statusList;
        }
        /// <summary>
        /// Only started punch heads are listed, so every PunchStatus here carries start as true.
        /// </summary>
        private static List<Object> GetPunchStatus(BaseCounter c, BdeCollectorStep step, Punch punch)
        {
            EqualsList<Object> statusList = new EqualsList<object>();
            Byte[] rawData = step.MachineState.ReadedData;
            for (int i = 0; i < punch.Count; i++)
            {
                Boolean start = punch.Start[i].GetBoolValue(rawData);
                if (start)
                    statusList.Add(new PunchStatus(i, start));
            }
            return statusList;
        }

        /// <summary>
        /// Builds a UTC time from a 64-bit Windows file time split across two 32-bit values, which
        /// are fetched through GetOrEvaluate from other values of the same step. A high word of
        /// 0x80000000 or more makes the Int64 negative, which DateTime.FromFileTimeUtc rejects with
        /// an exception.
        /// </summary>
        private static Object PdcRecordStartTimestampFunction(BaseCounter c, BdeCollectorStep step)
        {
            UInt32 low = step.GetOrEvaluate("RecordFileTimeLow", c).AsUInt();
            UInt32 high = step.GetOrEvaluate("RecordFileTimeHigh", c).AsUInt();
            // The high word fills the upper half, and the unsigned low word is below 2^32, so the
            // addition never carries into it. For example, high 1 and low 5 give 4294967301 ticks
            // of 100 ns.
            Int64 sum = ((Int64)high << 32) + low;
            return DateTime.FromFileTimeUtc(sum);
        }
        /// <summary>
        /// Uses the same combination as the record timestamp, applied to the SystemFileTime pair.
        /// </summary>
        private static Object PdcSystemStartTimestampFunction(BaseCounter c, BdeCollectorStep step)
        {
            UInt32 low = step.GetOrEvaluate("SystemFileTimeLow", c).AsUInt();
            UInt32 high = step.GetOrEvaluate("SystemFileTimeHigh", c).AsUInt();
            Int64 sum = ((Int64)high << 32) + low;
            return DateTime.FromFileTimeUtc(sum);
        }

        private static Object ManualOverrideFromRaw(BaseCounter c, BdeCollectorStep step)
        {
            // Integer division truncates toward zero, so a raw value of 1057 gives 105 and -15
            // gives -1; a null raw value converts to 0.
            return Convert.ToInt32(step.GetOrEvaluate("ManualOverrideRaw", c)) / 10;
        }

        /// <summary>
        /// Refines the raw PLC operation mode with two flags. Manual with rip mode becomes Rip, and
        /// Auto with dry run becomes DryRun. Any other combination returns the raw mode unchanged,
        /// including integers that match no enum member.
        /// </summary>
        public static Object GetOpModeCalculation(BaseCounter c, BdeCollectorStep step)
        {
            Byte[] rawData = step.MachineState.ReadedData;
            PlcOperationMode opMode = (PlcOperationMode)c.opMode.GetIntValue(rawData);
            // Both flags are evaluated on every call, whatever the raw mode is, and each must
            // yield a boxed Boolean for these casts to succeed.
            Boolean isRipMode = (Boolean)step.GetOrEvaluate("IsRipMode", c);
            Boolean isDryRunMode = (Boolean)step.GetOrEvaluate("IsDryRunMode", c);

            if (opMode == PlcOperationMode.Manual && isRipMode)
            {
                return PlcOperationMode.Rip;
            }
            else if (opMode == PlcOperationMode.Auto && isDryRunMode)
            {
                return PlcOperationMode.DryRun;
            }

            return opMode;
        }

        /// <summary>
        /// Resolution order is the delegate table first, then the fixed ICustomCounter names, then
        /// an exception for any other name. Matching is exact and case-sensitive. A counter built
        /// here keeps the arguments of this call for its whole life.
        /// </summary>
        public static Custom GetCustomCounter(String name, String function,
            PlcVersion plcVersion, Errors errors,
            Plasma plasma, Oxy oxy, Laser laser, Punch punch,
            PlcProperty[] reverseIndex, Dictionary<CustomImplementation.ProcessWithModeNumber, String> processNames)
        {
            // Both counters are created on every call, before the lookup, so each Custom built for
            // CurrentMachineStatusDuration or IdleSince gets its own counter state; for other
            // names these objects go unused.
            CustomImplementation.CurrentMachineStatusDurationCounter StatusCounter = new CustomImplementation.CurrentMachineStatusDurationCounter();
            CustomImplementation.IdleReasonCounter IdleSinceCounter = new CustomImplementation.IdleReasonCounter(reverseIndex);
            if (_functions == null)
            {
                // CpuUsage and the other factory calls run while the table is built, so each call
                // of GetCustomCounter obtains new delegates from them. The lambdas close over this
                // call's errors and head definitions.
                _functions = new Dictionary<string, Func<BaseCounter, BdeCollectorStep, Object>>() 
                {
                    { "xlab_timestamp",     DataAcquiring.Config.CustomCountersDeprecated.TimestampFunction },
                    { "xlab_process_2",     DataAcquiring.Config.CustomCountersDeprecated.CpuUsage() },
                    { "xlab_process_3",     DataAcquiring.Config.CustomCountersDeprecated.CpuUsageCpp() },
                    { "xlab_process_4",     DataAcquiring.Config.CustomCountersDeprecated.CpuUsageCppProcess() },
                    { "xlab_process_5",     DataAcquiring.Config.CustomCountersDeprecated.CpuUsageCycleCpp() },
                    { "Duration",           DataAcquiring.Config.Deprecated.MachineStatusFunctionImplementation.DurationFunction },
                    { "MachineStatus",      (x, y) => { return DataAcquiring.Config.Deprecated.MachineStatusFunctionImplementation.MachineStatusFunction(x, y, errors); } },
                    { "CurrentMachineStatusDuration",
                        (x,y) => { return StatusCounter.GetNextValue(x, y, errors); } },
                    { "IdleSince",  (x, y) => { return IdleSinceCounter.GetNextValue(x, y, errors); } },
                    { "IdleReason",         DataAcquiring.Config.Deprecated.MachineStatusFunctionImplementation.IdleReasonFunction },
                    { "WorkingStatus",      DataAcquiring.Config.Deprecated.MachineStatusFunctionImplementation.WorkingStatusFunction },
                    { "CuttingProcess",     DataAcquiring.Config.Deprecated.MachineStatusFunctionImplementation.CuttingProcessFunction },
                    { "MarkingProcess",     DataAcquiring.Config.Deprecated.MachineStatusFunctionImplementation.MarkingProcessFunction },
                    { "CurrentProcess",     DataAcquiring.Config.Deprecated.MachineStatusFunctionImplementation.CurrentProcessFunction },
                    { "Alarm1Code",         (x, y) => { return DataAcquiring.Config.Deprecated.MachineStatusFunctionImplementation.GetErrorCode(y, 0, errors); } },
                    { "Alarm1Type",         (x, y) => { return DataAcquiring.Config.Deprecated.MachineStatusFunctionImplementation.GetErrorType(y, 0, errors); } },
                    { "Alarm2Code",         (x, y) => { return DataAcquiring.Config.Deprecated.MachineStatusFunctionImplementation.GetErrorCode(y, 1, errors); } },
                    { "Alarm2Type",         (x, y) => { return DataAcquiring.Config.Deprecated.MachineStatusFunctionImplementation.GetErrorType(y, 1, errors); } },
                    { "Alarm3Code",         (x, y) => { return DataAcquiring.Config.Deprecated.MachineStatusFunctionImplementation.GetErrorCode(y, 2, errors); } },
                    { "Alarm3Type",         (x, y) => { return DataAcquiring.Config.Deprecated.MachineStatusFunctionImplementation.GetErrorType(y, 2, errors); } },
                    { "Alarm4Code",         (x, y) => { return DataAcquiring.Config.Deprecated.MachineStatusFunctionImplementation.GetErrorCode(y, 3, errors); } },
                    { "Alarm4Type",         (x, y) => { return DataAcquiring.Config.Deprecated.MachineStatusFunctionImplementation.GetErrorType(y, 3, errors); } },
                    { "Alarm5Code",         (x, y) => { return DataAcquiring.Config.Deprecated.MachineStatusFunctionImplementation.GetErrorCode(y, 4, errors); } },
                    { "Alarm5Type",         (x, y) => { return DataAcquiring.Config.Deprecated.MachineStatusFunctionImplementation.GetErrorType(y, 4, errors); } },
                    { "IoT_function",       (x, y) => { return DataAcquiring.Config.Deprecated.IoT.ComplexMachineStatusFunction(x, y, errors); } },
                    { "PlcVersion",         (x, y) => { return GetPlcVersion(x, y, plcVersion); } },
                    { "PlasmaStatus",       (x, y) => { return GetPlasmaStatus(x, y, plasma); } },
                    { "OxyStatus",          (x, y) => { return GetOxyStatus(x, y, oxy); } },
                    { "LaserStatus",        (x, y) => { return GetLaserStatus(x, y, laser); } },
                    { "PunchStatus",        (x, y) => { return GetPunchStatus(x, y, punch); } },
                    { "PdcRecordStartTimestampFunction", PdcRecordStartTimestampFunction },
                    { "PdcSystemStartTimestampFunction", PdcSystemStartTimestampFunction },
                    { "OpModeCalculation",  GetOpModeCalculation },
                    { "ManualOverrideFromRaw",  ManualOverrideFromRaw }
                };
            }
            // Dropping the table on every call makes the next call rebuild it, so the lambdas
            // capture that call's errors, plcVersion, head definitions and fresh stateful counters.
            // Without this, every later counter would run on an earlier call's arguments and share
            // one CurrentMachineStatusDuration state.
            var functions = _functions;
            _functions = null;
            // A null function name makes ContainsKey throw ArgumentNullException before any
            // fallback is tried.
            if (functions.ContainsKey(function))
            {
                return new Custom(name, typeof(Object), functions[function]);
            }
            else if (function == "ActiveProcesses")
            {
                // Each fallback branch constructs a new counter instance, so two Custom objects
                // made from the same name never share state.
                return FromCustomCounter(new CustomImplementation.ActiveProcessesCounter(reverseIndex,processNames), name, errors);
            }
            else if (function == "DrillGu")
            {
                return FromCustomCounter(new CustomImplementation.DrillGuCounter(reverseIndex), name, errors);
            }
            else if (function == "AsMap2Las")
            {
                return FromCustomCounter(new CustomImplementation.AsMap2LasCounter(reverseIndex), name, errors);
            }
            else if (function == "PlasmaMainRelay")
            {
                return FromCustomCounter(new CustomImplementation.PlasmaMainRelayCounter(reverseIndex), name, errors);
            }
            else if (function == "MetaHeaders")
            {
                // The three sparse-array functions share SparseArrayCounter and differ only in the
                // path pattern handed to it with reverseIndex.
                var lookingFor = ".sHli.astrText[@]";
                return FromCustomCounter(new CustomImplementation.SparseArrayCounter(reverseIndex, lookingFor), name, errors);
            }
            else if (function == "ActiveLifters")
            {
                var lookingFor = ".sCom2Hmi.sCmd.sPanel.asSwitches[@].bAddressed";
                return FromCustomCounter(new CustomImplementation.SparseArrayCounter(reverseIndex, lookingFor), name, errors);
            }
            else if (function == "PlasmaRemoteOn")
            {
                var lookingFor = ".sCom2Hmi.sCmd.sPlasma.asPowerSupply[@].bPlasmaRemoteOn";
                return FromCustomCounter(new CustomImplementation.SparseArrayCounter(reverseIndex, lookingFor), name, errors);
            }
            // Reached for any name not matched above; the message includes the requested name.
            throw new Exception("Custom counter function [" + function + "] not defined");
        }

        /// <summary>
        /// Wraps a stateful counter in a Custom whose delegate forwards each step together with the
        /// captured errors, so the counter keeps its state across that delegate's calls. The value
        /// type is declared as Object, like the table-based counters.
        /// </summary>
        public static Custom FromCustomCounter(ICustomCounter counter, String name, Errors errors)
        {
            return new Custom(name, typeof(Object), (x, y) => { return counter.GetNextValue(x, y, errors); });
        }
    }
}
