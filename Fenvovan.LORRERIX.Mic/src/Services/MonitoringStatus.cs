/*
 * Holds an immutable snapshot of a machine's monitoring state that is filled once through the
 * constructor and serialized with Newtonsoft.Json, with enums written as names. Each instance gets
 * a fresh StatusNumber from the injected generator. StatusNumber and InchActive are left out of
 * the JSON, and StatusNumber is also ignored by equality and hashing. So two snapshots taken at
 * different times compare equal whenever their reported fields match.
 */
using Fenvovan.LORRERIX.Mic.Dto;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Fenvovan.LORRERIX.Mic.Services
{
    public class MonitoringStatus : IEquatable<MonitoringStatus>
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public readonly MachineStatus? StatusType;
        public readonly bool IsManual;
        [JsonConverter(typeof(StringEnumConverter))]
        public readonly Process? Technology;
        public readonly bool Locked;
        public readonly bool Homing;
        public readonly bool SpeedLimit;
        public readonly Process? Process;
        public readonly int ProcessMode;
        public readonly bool ReloadNeeded;
        [JsonIgnore]
        public readonly bool InchActive;
        [JsonIgnore]
        public readonly string StatusNumber;
        [JsonConverter(typeof(StringEnumConverter))]
        public MachineStatus MachineStatus { get { return GetMachineStatus(); } }
        [JsonIgnore]
        public bool IsPiercing { get { return StatusType == MachineStatus.PIERCING; } }

        /// <summary>
        /// IDLE and ERROR pass through unchanged; any other value, including PIERCING and a null
        /// StatusType, becomes WORKING.
        /// </summary>
        public MachineStatus GetMachineStatus()
        {
            if (StatusType == MachineStatus.IDLE)
                return MachineStatus.IDLE;
            if (StatusType == MachineStatus.ERROR)
                return MachineStatus.ERROR;
            return MachineStatus.WORKING;
        }

        public MonitoringStatus(IUuidGenerator uuidGenerator, MachineStatus? machineStatus, bool isManual, Process? technology, bool locked, bool homing, bool speedLimit, Process? process, int processMode, bool reloadNeeded)
        {
            // A new identifier is drawn per instance, but it takes no part in Equals or
            // GetHashCode.
            StatusNumber = uuidGenerator.Generate();
            StatusType = machineStatus;
            IsManual = isManual;
            Technology = technology;
            Locked = locked;
            Homing = homing;
            SpeedLimit = speedLimit;
            Process = process;
            ProcessMode = processMode;
            ReloadNeeded = reloadNeeded;
        }

        public override int GetHashCode()
        {
            // Sums the compared fields, so equal instances always hash alike; absent nullables
            // count 0. Example: StatusType IDLE, IsManual true, other flags false, enums null,
            // ProcessMode 2 gives 2*(int)IDLE + 1 + 2, since IDLE enters through both
            // MachineStatus and StatusType.
            return (int)MachineStatus + (StatusType.HasValue ? (int)StatusType.Value : 0) + (IsManual ? 1 : 0) + (Technology.HasValue ? (int)Technology : 0) +
                (Locked ? 1 : 0) + (Homing ? 1 : 0) + (SpeedLimit ? 1 : 0) + (Process.HasValue ? (int)Process : 0) +
                ProcessMode + (ReloadNeeded ? 1 : 0);
        }

        public override bool Equals(object obj) => Equals(obj as MonitoringStatus);

        public bool Equals(MonitoringStatus other)
        {
            // Casting to object tests for null by reference without calling the overloaded ==
            // operator.
            if ((object)other == null)
                return false;

            return MachineStatus == other.MachineStatus &&
                StatusType == other.StatusType &&
                IsManual == other.IsManual &&
                Technology == other.Technology &&
                Locked == other.Locked &&
                Homing == other.Homing &&
                SpeedLimit == other.SpeedLimit &&
                Process == other.Process &&
                ProcessMode == other.ProcessMode &&
                ReloadNeeded == other.ReloadNeeded;
        }

        /// <summary>
        /// Two nulls are equal. A null left operand with a non-null right one is unequal. Otherwise
        /// Equals decides, and it returns false for a null right operand.
        /// </summary>
        public static bool operator ==(MonitoringStatus m1, MonitoringStatus m2) => (object)m1 == null ? (object)m2 == null : m1.Equals(m2);
        public static bool operator !=(MonitoringStatus m1, MonitoringStatus m2) => !(m1 == m2);
    }
}
