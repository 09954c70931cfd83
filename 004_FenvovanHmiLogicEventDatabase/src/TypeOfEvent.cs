namespace Fenvovan.Hmi.Logic.EventDatabase
{
    /// <summary>
    /// Stored as its integer value, so renumbering members would change how existing rows read
    /// back.
    /// </summary>
    public enum TypeOfEvent
    {
        PartProgramLoaded = 1,
        OperatorLoggedIn,
        IdleTimeCaptured,
        MaintenanceManagerCalculation,
        HmiStarted,
        // The kinds the service's event forwarding names; 004 writes none of them.
        ArtikelStart,
        ArchiveSelect,
        ControlIdle,
        ControlTeach,
        ControlTeachCommand,
        Log,
    };
}
