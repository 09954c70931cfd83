namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    /// <summary>
    /// Operation mode as the PLC reports it; the values are the PLC's codes.
    /// </summary>
    public enum PlcOperationMode
    {
        Manual = 0,
        Auto = 2,
        Rip = 4,
        DryRun = 5
    }

    /// <summary>
    /// Process state of the active tool as the PLC reports it; the values are the PLC's codes.
    /// </summary>
    public enum PlcProcessStatus
    {
        NotEnabled = 0,
        Cutting = 3,
        Marking = 4,
        CutStopping = 5,
        E_Stop = 7,
        Piercing = 8,
        IHSActive = 9,
        IHSExecute = 10,
        Preheating = 18,
        LineMarking = 28,
        TextMarking = 29,
        CombiMarking = 30,
        Drilling = 32,
        IHSHeight = 40,
        IgnHeight = 41,
        PierceHeight = 42,
        CutHeight = 43
    }

    /// <summary>
    /// Machine status as it is reported; its name is what the JSON carries.
    /// </summary>
    public enum MachineStatusEnum
    {
        Error = 0,
        Idle = 1,
        Positioning = 2,
        Preheating = 3,
        Drilling = 4,
        Cutting = 7,
        Marking = 8,
        Piercing = 9
    }

    /// <summary>
    /// Coarse operation mode of an IntermediateMachineStatus.
    /// </summary>
    public enum OpMode
    {
        Manual,
        AutoOrRip,
        Other
    }

    /// <summary>
    /// Coarse process state of an IntermediateMachineStatus; Setup covers the height and IHS phases.
    /// </summary>
    public enum ProcessStatus
    {
        Stop,
        NotEnabled,
        Preheating,
        Setup,
        Other
    }

    /// <summary>
    /// Grade of a PLC error, compared with Error.Class: level 0 gives class 1, level 1 and keyed
    /// messages class 2, coded messages class 4, and stop classes 3 to 6 (StopClass + 3).
    /// </summary>
    public enum ErrorClass
    {
        Warning = 2
    }

    /// <summary>
    /// How the machine stops on an error code, from none to cutting the power.
    /// </summary>
    public enum StopClass
    {
        eESC_NOSTOP = 0,
        eESC_STOP = 1,
        eESC_FASTSTOP = 2,
        eESC_DEENERGIZE = 3
    }
}
