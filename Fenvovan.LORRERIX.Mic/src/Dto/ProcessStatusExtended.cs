/*
 * Turns a controller process state into the coarser machine activity it counts as, such as
 * cutting, marking, drilling or positioning. Callers holding a nullable status go through
 * FromProcessStatus, which either returns null or calls the constructor. The constructor keeps the
 * raw state and reads the matching activity from the ProcessStatusMapping table. Both properties
 * are set only in the constructor and have private setters, so an instance keeps the same pair of
 * values for its whole life. The table is an instance field initialized inline, so every new
 * instance builds its own copy of it before the constructor body runs.
 */
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.Mic.Dto
{
    /// <summary>
    /// Wraps a controller process state together with the machine activity it counts as, fixed once
    /// at construction.
    /// </summary>
    public class ProcessStatusExtended
    {
        /// <summary>
        /// Holds the exact state that was passed in. Several states share one activity, so only
        /// this value tells them apart: Cutting and CutStopping both give CUTTING, and Marking,
        /// LineMarking, TextMarking, CombiMarking and PointMarking all give MARKING.
        /// </summary>
        public ProcessStatus ProcessStatus { get; private set; }
        /// <summary>
        /// Holds the activity looked up from the table for ProcessStatus. For example, Drilling,
        /// DrillingNew and DeepHoleDrilling give DRILLING, while DeepHoleStopping, PeckSequence and
        /// Tapping give POSITIONING, and E_Stop gives IDLE. Code that counts time spent on a tool
        /// therefore sees those tapping and pecking phases as positioning.
        /// </summary>
        public MachineStatus MachineStatus { get; private set; }

        /// <summary>
        /// Every ProcessStatus member must have an entry here, or the constructor throws
        /// KeyNotFoundException for that state; adding a member to ProcessStatus means adding a row
        /// here too. Most states count as POSITIONING, only the active tool phases map to CUTTING,
        /// MARKING, PIERCING, PREHEATING or DRILLING, and E_Stop maps to IDLE.
        /// </summary>
        private Dictionary<ProcessStatus, MachineStatus> ProcessStatusMapping = new Dictionary<ProcessStatus, MachineStatus>
        {
            {ProcessStatus.NotEnabled, MachineStatus.POSITIONING},
			{ProcessStatus.Enabled, MachineStatus.POSITIONING},
			{ProcessStatus.Started, MachineStatus.POSITIONING},
			{ProcessStatus.Cutting, MachineStatus.CUTTING},
			{ProcessStatus.Marking, MachineStatus.MARKING},
			{ProcessStatus.CutStopping, MachineStatus.CUTTING},
			{ProcessStatus.Stopping, MachineStatus.POSITIONING},
			{ProcessStatus.E_Stop, MachineStatus.IDLE},
			{ProcessStatus.Piercing, MachineStatus.PIERCING},
			{ProcessStatus.IHSActive, MachineStatus.POSITIONING},
			{ProcessStatus.IHSExecute, MachineStatus.POSITIONING},
			{ProcessStatus.IHSDone, MachineStatus.POSITIONING},
			{ProcessStatus.LiftingUpToIgn, MachineStatus.POSITIONING},
			{ProcessStatus.LiftingUpToPierce, MachineStatus.POSITIONING},
			{ProcessStatus.LiftingUp, MachineStatus.POSITIONING},
			{ProcessStatus.LiftingDownToCut, MachineStatus.POSITIONING},
			{ProcessStatus.LiftingDown, MachineStatus.POSITIONING},
			{ProcessStatus.HeightLocked, MachineStatus.POSITIONING},
			{ProcessStatus.Preheating, MachineStatus.PREHEATING},
			{ProcessStatus.NotIgnited, MachineStatus.POSITIONING},
			{ProcessStatus.Igniting, MachineStatus.POSITIONING},
			{ProcessStatus.CloseDown, MachineStatus.POSITIONING},
			{ProcessStatus.PartialRaise, MachineStatus.POSITIONING},
			{ProcessStatus.PartialLift, MachineStatus.POSITIONING},
			{ProcessStatus.CutOnPierceHeight, MachineStatus.POSITIONING},
			{ProcessStatus.SafeHeight, MachineStatus.POSITIONING},
			{ProcessStatus.Fault, MachineStatus.POSITIONING},
			{ProcessStatus.Ignited, MachineStatus.POSITIONING},
			{ProcessStatus.LineMarking, MachineStatus.MARKING},
			{ProcessStatus.TextMarking, MachineStatus.MARKING},
			{ProcessStatus.CombiMarking, MachineStatus.MARKING},
			{ProcessStatus.Orientation, MachineStatus.POSITIONING},
			{ProcessStatus.Drilling, MachineStatus.DRILLING},
			{ProcessStatus.StartCutFromEdge, MachineStatus.POSITIONING},
			{ProcessStatus.DownBetweenMarks, MachineStatus.POSITIONING},
			{ProcessStatus.Swirling, MachineStatus.POSITIONING},
			{ProcessStatus.ApplyAntiSpatter, MachineStatus.POSITIONING},
			{ProcessStatus.IhsSensorDown, MachineStatus.POSITIONING},
			{ProcessStatus.IhsSensorUp, MachineStatus.POSITIONING},
			{ProcessStatus.LiftDownToEdge, MachineStatus.POSITIONING},
			{ProcessStatus.IHSHeight, MachineStatus.POSITIONING},
			{ProcessStatus.IgnHeight, MachineStatus.POSITIONING},
			{ProcessStatus.PierceHeight, MachineStatus.POSITIONING},
			{ProcessStatus.CutHeight, MachineStatus.POSITIONING},
			{ProcessStatus.Prepare, MachineStatus.POSITIONING},
			{ProcessStatus.BlastOn, MachineStatus.POSITIONING},
			{ProcessStatus.BlastOff, MachineStatus.POSITIONING},
			{ProcessStatus.ProcessBlast, MachineStatus.POSITIONING},
			{ProcessStatus.WaitVacublastReady, MachineStatus.POSITIONING},
			{ProcessStatus.VacublastDownPos, MachineStatus.POSITIONING},
			{ProcessStatus.LoadingDatabase, MachineStatus.POSITIONING},
			{ProcessStatus.APA_Active, MachineStatus.POSITIONING},
			{ProcessStatus.PointMarking, MachineStatus.MARKING},
			{ProcessStatus.LiftUpToIgnfromCut, MachineStatus.POSITIONING},
			{ProcessStatus._WaitForCutStart, MachineStatus.POSITIONING},
			{ProcessStatus.PrepareToolChange, MachineStatus.POSITIONING},
			{ProcessStatus.MoveToStation, MachineStatus.POSITIONING},
			{ProcessStatus.ToolChange, MachineStatus.POSITIONING},
			{ProcessStatus.ReturnFromStation, MachineStatus.POSITIONING},
			{ProcessStatus.Measure, MachineStatus.POSITIONING},
			{ProcessStatus.GoIhsHeight, MachineStatus.POSITIONING},
			{ProcessStatus.StartNewMeasure, MachineStatus.POSITIONING},
			{ProcessStatus.PartClampLower, MachineStatus.POSITIONING},
			{ProcessStatus.PartClampRaise, MachineStatus.POSITIONING},
			{ProcessStatus.IhsSensorDownNew, MachineStatus.POSITIONING},
			{ProcessStatus.IHSActiveNew, MachineStatus.POSITIONING},
			{ProcessStatus.DrillingNew, MachineStatus.DRILLING},
			{ProcessStatus.Tapping, MachineStatus.POSITIONING},
			{ProcessStatus.TapRetracting, MachineStatus.POSITIONING},
			{ProcessStatus.TapRecovery, MachineStatus.POSITIONING},
			{ProcessStatus.TapStopping, MachineStatus.POSITIONING},
			{ProcessStatus.GetTool, MachineStatus.POSITIONING},
			{ProcessStatus.ReleaseTool, MachineStatus.POSITIONING},
			{ProcessStatus.PeckSequence, MachineStatus.POSITIONING},
			{ProcessStatus.PeckRetract, MachineStatus.POSITIONING},
			{ProcessStatus.MeasureNoIHS, MachineStatus.POSITIONING},
			{ProcessStatus.DeepHoleDrilling, MachineStatus.DRILLING},
			{ProcessStatus.DeepHoleStopping, MachineStatus.POSITIONING},
			{ProcessStatus.StoreTool, MachineStatus.POSITIONING},
			{ProcessStatus.LoadTool, MachineStatus.POSITIONING},
			{ProcessStatus.TappingStopping, MachineStatus.POSITIONING},
			{ProcessStatus.StoreToolData, MachineStatus.POSITIONING},
			{ProcessStatus.DeleteToolData, MachineStatus.POSITIONING},
			{ProcessStatus.CheckToolData, MachineStatus.POSITIONING},
			{ProcessStatus.Partprogrammdata, MachineStatus.POSITIONING},
			{ProcessStatus.MsgDisplay, MachineStatus.POSITIONING},
			{ProcessStatus.PlateholderDownOn, MachineStatus.POSITIONING},
			{ProcessStatus.PlateholderDownOff, MachineStatus.POSITIONING},
			{ProcessStatus.AxisHoming, MachineStatus.POSITIONING},
			{ProcessStatus.IHSPartialLift, MachineStatus.POSITIONING},
			{ProcessStatus.IHSPartialRaise, MachineStatus.POSITIONING},
			{ProcessStatus.NozzleCleanActive, MachineStatus.POSITIONING},
			{ProcessStatus.LasNozzleCtrlActive, MachineStatus.POSITIONING},
			{ProcessStatus.FreeAndUnused_93, MachineStatus.POSITIONING},
			{ProcessStatus.FreeAndUnused_94, MachineStatus.POSITIONING},
			{ProcessStatus.FreeAndUnused_95, MachineStatus.POSITIONING},
			{ProcessStatus.FreeAndUnused_96, MachineStatus.POSITIONING},
			{ProcessStatus.FreeAndUnused_97, MachineStatus.POSITIONING},
			{ProcessStatus.FreeAndUnused_98, MachineStatus.POSITIONING},
			{ProcessStatus.FreeAndUnused_99, MachineStatus.POSITIONING}
        };

        /// <summary>
        /// Throws KeyNotFoundException for any value without a mapping, including integers cast to
        /// ProcessStatus outside 0 to 99.
        /// </summary>
        public ProcessStatusExtended(ProcessStatus processStatus)
        {
            // The raw state is stored before the lookup, but if the lookup throws, the constructor
            // does not finish and no instance reaches the caller. The mapping field initializer
            // has already run at this point, because C# runs field initializers before the
            // constructor body. This means the table is filled when the next line reads it.
            ProcessStatus = processStatus;
            // Dictionary indexer lookup, so a missing key fails here instead of defaulting to the
            // first MachineStatus.
            MachineStatus = ProcessStatusMapping[processStatus];
        }

        /// <summary>
        /// Null-tolerant factory: a missing status yields null rather than an instance, so callers
        /// must check the result.
        /// </summary>
        public static ProcessStatusExtended FromProcessStatus(ProcessStatus? processStatus)
        {
            // An empty nullable returns null before anything reads the mapping table. A missing
            // status therefore never raises an exception here, and the caller gets no instance at
            // all, not one with a default state. For example, FromProcessStatus(null) returns
            // null, while FromProcessStatus(ProcessStatus.Piercing) returns an instance whose
            // MachineStatus is PIERCING.
            if (!processStatus.HasValue)
                return null;
            
            // Only the null case is handled here. A present value is passed straight to the
            // constructor, so any exception from its table lookup reaches the caller of this
            // factory unchanged. Callers therefore have two outcomes to handle: a null result for
            // a missing status, and an exception for an unmapped one.
            return new ProcessStatusExtended(processStatus.Value);
        }
    }
}
