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
        // The kind the service's fallback forwarding (target.txt) sends; this library writes none of it.
        Log,
    };
}
