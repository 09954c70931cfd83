/*
 * Custom counters that turn each collector step's read PLC data into structured values.
 * ActiveProcessesCounter resolves, once at construction, the PLC properties for every lifter and
 * process-slot pair from the symbol index, then builds a MachineAssemblyInfo per occupied slot on
 * each step. CurrentMachineStatusDurationCounter keeps state across calls to report how long
 * MachineStatus has stayed unchanged. IdleReasonCounter reads locking flags and an idle-since
 * timestamp into a MachineLocking value. Construction does the name lookups, so GetNextValue only
 * reads from the step's buffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;

namespace Fenvovan.LORRERIX.DataAcquiring.Counters.CustomImplementation
{
    /// <summary>
    /// Machine info
    /// </summary>
    public class MachineAssemblyInfo
    {
        public readonly short Process;
        public readonly short ProcessModeNumber;
        public readonly short PowerSupply;
        public readonly short TorchNumber;
        public readonly short LeftTorchNumber;
        public readonly short RightTorchNumber;
        public readonly short Lifter;
        public readonly short ProcOnLifter;
        /// <summary>
        /// Stays null when the mode number is zero or no description matches.
        /// </summary>
        public readonly string ProcessDescripton;

        /// <summary>
        /// Lifter and ProcOnLifter are the array indices fixed in the description, not values read
        /// from the PLC.
        /// </summary>
        public MachineAssemblyInfo(MachineAssemblyInfoDescription descriptor, BdeCollectorStep data, Dictionary<ProcessWithModeNumber, string> processDescriptions)
        {
            var d = data.MachineState.ReadedData;
            this.Process = descriptor.Process.GetIntValue(d);
            // Byte reads are widened into short fields.
            this.ProcessModeNumber = descriptor.ProcessModeNumber.GetByteValue(d);
            this.PowerSupply = descriptor.PowerSupply.GetByteValue(d);
            this.TorchNumber = descriptor.TorchNumber.GetByteValue(d);
            this.LeftTorchNumber = descriptor.LeftTorchNumber.GetByteValue(d);
            this.RightTorchNumber = descriptor.RightTorchNumber.GetByteValue(d);
            this.Lifter = descriptor.Lifter;
            this.ProcOnLifter = descriptor.ProcOnLifter;
            // Mode numbers read from the PLC are 1-based while description keys are 0-based:
            // process 5 with mode 3 looks up key (5, 2).
            if (this.ProcessModeNumber > 0){
                var key = new ProcessWithModeNumber(this.Process, (short)(this.ProcessModeNumber - 1));
                // A null dictionary or missing key leaves the description null rather than
                // throwing.
                if (processDescriptions != null && processDescriptions.ContainsKey(key))
                    this.ProcessDescripton = processDescriptions[key];
            }
        }
    }

    /// <summary>
    /// Holds the PLC properties of one lifter/process-slot pair so a snapshot can be read from any
    /// step without further name lookups.
    /// </summary>
    public class MachineAssemblyInfoDescription
    {
        public readonly PlcProperty Process;
        public readonly PlcProperty ProcessModeNumber;
        public readonly PlcProperty PowerSupply;
        public readonly PlcProperty TorchNumber;
        public readonly PlcProperty LeftTorchNumber;
        public readonly PlcProperty RightTorchNumber;
        public readonly short Lifter;
        public readonly short ProcOnLifter;

        public MachineAssemblyInfoDescription(PlcProperty process, PlcProperty processModeNumber, PlcProperty powerSupply, PlcProperty torchNumber, PlcProperty leftTorchNumber, PlcProperty rightTorchNumber, short lifter, short procOnLifter)
        {
            this.Process = process;
            this.ProcessModeNumber = processModeNumber;
            this.PowerSupply = powerSupply;
            this.TorchNumber = torchNumber;
            this.LeftTorchNumber = leftTorchNumber;
            this.RightTorchNumber = rightTorchNumber;
            this.Lifter = lifter;
            this.ProcOnLifter = procOnLifter;
        }

        public MachineAssemblyInfo GetMachineAssembleyInfo(BdeCollectorStep step, Dictionary<ProcessWithModeNumber, string> processDescriptions)
        {
            return new MachineAssemblyInfo(this, step, processDescriptions);
        }

        public static Dictionary<ProcessWithModeNumberAndTorch, MachineAssemblyInfo> GetAllAvailableProcesses()
        {
            return null;
        }
    }

    /// <summary>
    /// Gets prefabricated list of machine processes with torches
    /// </summary>
    public class ActiveProcessesCounter : ICustomCounter
    {
        /// <summary>
        /// One entry per lifter index and process index pair; null when no symbol index was given.
        /// </summary>
        public readonly List<MachineAssemblyInfoDescription> AvailableProcesses;
        public readonly Dictionary<ProcessWithModeNumber, string> ProcessDescriptions;
        /// <summary>
        /// Null when neither setup-transfer flag exists, in which case the load check is skipped.
        /// </summary>
        public readonly PlcProperty MachineIsLoaded;

        /// <summary>
        /// Builds the symbol prefix by replacing '@' in each part with its index and concatenating,
        /// then appends each of the six variable suffixes; parts (".A[@]", 2) and (".B[@]", 0) give
        /// ".A[2].B[0]". A missing name yields an empty lookup group, so First throws. nameParts
        /// needs at least two entries and vars at least six.
        /// </summary>
        public static MachineAssemblyInfoDescription GetAssemblyInfoDescription(ILookup<string, PlcProperty> plcs, List<Tuple<string, int>> nameParts, List<string> vars)
        {
            var part = string.Join("", nameParts.Select(x => x.Item1.Replace("@", x.Item2.ToString())));
            return new MachineAssemblyInfoDescription(
                plcs[part + vars[0]].First(),
                plcs[part + vars[1]].First(),
                plcs[part + vars[2]].First(),
                plcs[part + vars[3]].First(),
                plcs[part + vars[4]].First(),
                plcs[part + vars[5]].First(),
                (short)nameParts[0].Item2,
                (short)nameParts[1].Item2
            );
        }

        /// <summary>
        /// A null index leaves every field null, which GetNextValue answers with an empty list.
        /// </summary>
        public ActiveProcessesCounter(PlcProperty[] reverseIndex, Dictionary<ProcessWithModeNumber, string> processDescriptions)
        {
            if (reverseIndex == null)
                return;
            this.ProcessDescriptions = processDescriptions;
            // All names are upper-cased because the lookups below compare exact, case-sensitive
            // strings.
            var part1 = ".sAdr2Com.asLifterAssembly[@]".ToUpper();
            var part2 = ".asProcOnLifter[@]".ToUpper();
            var varNames = new List<string>() { "e_Process", "bytProcessModeNumber", "bytPowerSupply", "bytTorchNumber", "bytLeftTorchNumber", "bytRightTorchNumber" };
            var vars = varNames.Select(x => "." + x.ToUpper()).ToList();

            //Should look for bSetupTransferDone which is declared in multiple places and can be found via ILookup as IEnumerable<PlcProperty> (is has more than 1 element)
            var plcDict = reverseIndex.Where(x => x.Name != null).ToLookup(x => x.Name);
            // The flag under machine parameters wins when both symbols exist.
            var transferDoneInParameters = plcDict[".sHmi2Com.sMacSetup.sMachineParameters.bSetupTransferDone".ToUpper()];
            var transferDone = plcDict[".sHmi2Com.sMacSetup.bSetupTransferDone".ToUpper()];
            this.MachineIsLoaded = transferDoneInParameters.FirstOrDefault() ?? transferDone.FirstOrDefault();

            //resolving indexes from the plc
            var machineLifter = reverseIndex.GetArrayInfo(part1);
            // The process array range is resolved only under the first lifter index and reused for
            // every lifter. The lifter prefix is regex-escaped because this string is passed as a
            // pattern.
            var partRegEx = System.Text.RegularExpressions.Regex.Escape(part1.Replace("[@]", "[" + machineLifter.Start.ToString() + "]")) + part2;
            var process = reverseIndex.GetArrayInfo(partRegEx);

            // Cross product of lifter and process indices: lifters Start 1 Length 2 with processes
            // Start 0 Length 3 give six descriptions, ordered (1,0), (1,1), (1,2), (2,0), (2,1),
            // (2,2).
            this.AvailableProcesses = Enumerable.Range(machineLifter.Start, machineLifter.Length)
                .SelectMany(x => Enumerable.Range(process.Start, process.Length).Select(y => { return new {X = x, Y = y}; }))
                .Select(x => GetAssemblyInfoDescription(plcDict, new List<Tuple<string, int>>() {new Tuple<string, int>(part1, x.X), new Tuple<string, int>(part2, x.Y)}, vars)).ToList();
        }

        public object GetNextValue(BaseCounter c, BdeCollectorStep step, Errors errors)
        {
            // Because && binds tighter than ||, a missing MachineIsLoaded property never blocks
            // reporting.
            var x = step.MachineState.ReadedData;
            // An unloaded setup, or one without a symbol index, reports no processes at all.
            if (this.AvailableProcesses == null || this.MachineIsLoaded != null && !MachineIsLoaded.GetBoolValue(x))
                return new List<MachineAssemblyInfo>();
            // Fresh snapshots are built on every call; slots whose process number is not positive
            // are dropped.
            return AvailableProcesses
                .Select(f => f.GetMachineAssembleyInfo(step, ProcessDescriptions))
                .Where(f => f.Process > 0)
                .ToList();
        }
    }

    /// <summary>
    /// The duration lives in instance state, so one instance must follow one machine's steps in
    /// call order.
    /// </summary>
    public class CurrentMachineStatusDurationCounter : ICustomCounter
    {
        byte status;
        /// <summary>
        /// False until the first call, which seeds status and start time so the first result is 0.
        /// </summary>
        bool loaded = false;
        DateTime startTime = DateTime.UtcNow;

        public object GetNextValue(BaseCounter c, BdeCollectorStep step, Errors errors)
        {
            var st = step.GetOrEvaluate("MachineStatus", c).AsByte();
            // Uses wall-clock UTC at call time, not a time carried by the step, so the result
            // depends on when calls happen.
            var actual = DateTime.UtcNow;

            if (!this.loaded)
            {
                this.startTime = actual;
                this.status = st;
                this.loaded = true;
            }

            // A change restarts the clock: status 2 at t=0 and t=5 returns 5, then status 3 at t=8
            // returns 0.
            if (this.status != st)
            {
                this.status = st;
                this.startTime = actual;
            }

            return (actual - this.startTime).TotalSeconds;
        }

    }

    /// <summary>
    /// Immutable snapshot produced by IdleReasonCounter.
    /// </summary>
    public struct MachineLocking
    {
        public readonly bool LockingAvailable;
        public readonly bool IsLocked;
        public readonly DateTime? IdleSince;
        public MachineLocking(bool lockingAvailable, bool isLocked, DateTime? idleSince)
        {
            this.LockingAvailable = lockingAvailable;
            this.IsLocked = isLocked;
            this.IdleSince = idleSince;
        }
    }

    /// <summary>
    /// Gets machine locking state and the time since the machine is idle.
    /// </summary>
    [Obsolete("Used just for testing - biggest problem are hardcoded variable names - othervise that can be used for all complex counters!!")]
    public class IdleReasonCounter : ICustomCounter
    {
        /// <summary>
        /// Each property is null when its exact name is absent from the index.
        /// </summary>
        public readonly PlcProperty LockingAvailable;
        public readonly PlcProperty IsLocked;
        public readonly PlcProperty Year;
        public readonly PlcProperty Month;
        public readonly PlcProperty Day;
        public readonly PlcProperty Hour;
        public readonly PlcProperty Minute;
        public readonly PlcProperty Second;
        public readonly PlcProperty Milliseconds;

        /// <summary>
        /// A null index leaves every property null; each lookup is a linear scan over the whole
        /// index.
        /// </summary>
        public IdleReasonCounter(PlcProperty[] reverseIndex)
        {
            if (reverseIndex == null)
                return;
            this.LockingAvailable = reverseIndex.FirstOrDefault(x => x.Name == ".PDC_READ.LOCKMACHINE.MACHINELOCKINGAVAILABLE");
            this.IsLocked = reverseIndex.FirstOrDefault(x => x.Name == ".PDC_READ.LOCKMACHINE.MACHINEISLOCKED");
            this.Year = reverseIndex.FirstOrDefault(x => x.Name == ".PDC_READ.LOCKMACHINE.MACHINEISIDLESINCE.WYEAR");
            this.Month = reverseIndex.FirstOrDefault(x => x.Name == ".PDC_READ.LOCKMACHINE.MACHINEISIDLESINCE.WMONTH");
            this.Day = reverseIndex.FirstOrDefault(x => x.Name == ".PDC_READ.LOCKMACHINE.MACHINEISIDLESINCE.WDAY");
            this.Hour = reverseIndex.FirstOrDefault(x => x.Name == ".PDC_READ.LOCKMACHINE.MACHINEISIDLESINCE.WHOUR");
            this.Minute = reverseIndex.FirstOrDefault(x => x.Name == ".PDC_READ.LOCKMACHINE.MACHINEISIDLESINCE.WMINUTE");
            this.Second = reverseIndex.FirstOrDefault(x => x.Name == ".PDC_READ.LOCKMACHINE.MACHINEISIDLESINCE.WSECOND");
            this.Milliseconds = reverseIndex.FirstOrDefault(x => x.Name == ".PDC_READ.LOCKMACHINE.MACHINEISIDLESINCE.WMILLISECONDS");
        }

        public object GetNextValue(BaseCounter c, BdeCollectorStep step, Errors errors)
        {
            var x = step.MachineState.ReadedData;
            // Without the locking-available symbol the counter yields null instead of a
            // MachineLocking.
            if (this.LockingAvailable == null)
                return null;
            bool lockingAvailable = this.LockingAvailable.GetBoolValue(x);
            bool isLocked = this.IsLocked.GetBoolValue(x);

            var year = this.Year.GetIntValue(x);
            var month = this.Month.GetIntValue(x);
            var day = this.Day.GetIntValue(x);
            var hour = this.Hour.GetIntValue(x);
            var minute = this.Minute.GetIntValue(x);
            var second = this.Second.GetIntValue(x);
            var ms = this.Milliseconds.GetIntValue(x);
            // The DateTime constructor throws ArgumentOutOfRangeException for out-of-range parts,
            // e.g. an all-zero timestamp with month 0; the result has unspecified kind.
            var idleSince = new DateTime(year, month, day, hour, minute, second, ms);

            return new MachineLocking(lockingAvailable, isLocked, idleSince);
        }

    }

}
