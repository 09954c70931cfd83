/*
 * Static helpers for the status pipeline: DateTime clamping extensions, lookups that return a
 * default for a missing key, and a chain that turns controller signals into a MachineStatus.
 * GetStatusType is the entry point of that chain. It consults GetStatusOverride, which uses
 * IsPlasmaCandidate. GetTechnology then passes the process through only when the resulting status
 * is neither IDLE nor ERROR.
 */
using System;
using Fenvovan.LORRERIX.Mic.Dto;
using Newtonsoft.Json.Serialization;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Fenvovan.LORRERIX.Mic
{
    public static class Helpers
    {
        /// <summary>
        /// Max and Min return the later and earlier of two DateTimes; MonitoringOut.GetDuration
        /// uses them to clip an event to a window.
        /// </summary>
        public static DateTime Max(this DateTime e1, DateTime e2) { return (e1 > e2) ? e1 : e2; }
        public static DateTime Min(this DateTime e1, DateTime e2) { return (e1 < e2) ? e1 : e2; }

        public static double Get(this Dictionary<string, object> source, string key, double defaultValue)
        {
            if (source.TryGetValue(key, out object value))
            {
                return Convert.ToDouble(value);
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Unlike the double overload, this casts directly, so the stored object must already be a
        /// T. For example, a boxed int read as long throws InvalidCastException.
        /// </summary>
        public static T Get<T>(this Dictionary<string, object> source, string key, T defaultValue)
        {
            if (source.TryGetValue(key, out object value))
            {
                return (T)value;
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// For a dictionary that is already typed, no cast is needed; the same missing-key default
        /// applies.
        /// </summary>
        public static T Get<T>(this Dictionary<string, T> source, string key, T defaultValue)
        {
            if (source.TryGetValue(key, out T value))
            {
                return value;
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// True if the machine is error state.
        /// </summary>
        public static bool IsErrorState(List<Error> errors, int minClass = StatusCode.Error)
        {
            // True when any error's Class is at least minClass; an empty list gives false.
            return errors.Any(x => x.Class >= minClass);
        }

        /// <summary>
        /// A missing process counts as plasma, so an unknown technology still qualifies for the
        /// positioning override.
        /// </summary>
        public static bool IsPlasmaCandidate(Process? process)
        {
            return !process.HasValue ||
                process == Process.PLASMA ||
                process == Process.PLASMA_MARKER;
        }

        public static MachineStatus? GetStatusOverride(
            bool programInProgress,
            OpMode? opMode,
            OpModeState? opModeState,
            Process? process,
            ProcessStatus? processStatus)
        {
            // The override applies only while a program runs in Auto mode; otherwise the caller
            // falls back to the normal mapping.
            if (!programInProgress || opMode != OpMode.Auto)
            {
                return null;
            }
            else if (processStatus == ProcessStatus.NotEnabled && IsPlasmaCandidate(process))
            {
                // An Auto program whose process is not enabled, on a plasma or unknown process, is
                // reported as POSITIONING.
                return MachineStatus.POSITIONING;
            }
            else
            {
                return null;
            }
        }

        public static MachineStatus? GetStatusType(
            bool isError,
            ProcessStatus? processStatus,
            bool cycleStart,
            OpMode? opMode,
            OpModeState? opModeState,
            Process? process,
            List<int> availableDrillTypes,
            bool programInProgress,
            DrillGu drillGu)
        {

            ProcessStatusExtended processStatusExtended = ProcessStatusExtended.FromProcessStatus(processStatus);

            // The order of checks sets priority. An error wins over everything and an unmapped
            // status yields null. The override is tried before the cycleStart and E_Stop test, so
            // a running plasma program reports POSITIONING even with cycleStart false.
            if (isError) { return MachineStatus.ERROR; }
            else if (processStatusExtended == null) { return null; }
            else
            {
                MachineStatus? statusOverride = GetStatusOverride(programInProgress, opMode, opModeState, process, processStatus);
                if (statusOverride.HasValue) { return statusOverride; }

                if (!cycleStart || processStatus == ProcessStatus.E_Stop)
                {
                    return MachineStatus.IDLE;
                }

                if (opMode != OpMode.Auto)
                {
                    return MachineStatus.IDLE;
                }

                // Non-drill processes take the status mapped by ProcessStatusExtended, except
                // NotEnabled, which reads as IDLE.
                if (process != Process.DRILL)
                {
                    return (processStatus == ProcessStatus.NotEnabled) ? MachineStatus.IDLE : processStatusExtended.MachineStatus;
                }

                // Example: process DRILL, status Tapping, Auto mode, cycleStart true and
                // IsUsedInUs true give TAPPING. Any status not listed in the switch gives
                // POSITIONING.
                if (DrillTypeUsedInUs.IsUsedInUs(availableDrillTypes))
                {
                    switch (processStatus)
                    {
                        case ProcessStatus.Drilling:
                        case ProcessStatus.DrillingNew:
                            { return MachineStatus.DRILLING; }
                        case ProcessStatus.Tapping:
                            { return MachineStatus.TAPPING; }
                        case ProcessStatus.LasNozzleCtrlActive:
                            { return MachineStatus.MILLING; }
                    }
                    return MachineStatus.POSITIONING;
                }
                else
                {
                    // Without that drill type, only Enabled counts as DRILLING; every other
                    // status, Drilling included, reads as POSITIONING.
                    return (processStatus == ProcessStatus.Enabled) ? MachineStatus.DRILLING : MachineStatus.POSITIONING;
                }
            }
        }

        public static Process? GetTechnology(MachineStatus? machineStatus, Process? process)
        {
            // A null status is neither IDLE nor ERROR, so it also passes the process through.
            if (machineStatus != MachineStatus.IDLE && machineStatus != MachineStatus.ERROR)
            {
                return process;
            }
            else
            {
                return null;
            }
        }
    }
}
