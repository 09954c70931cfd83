namespace Fenvovan.LORRERIX.HmiIntegration {
    /// <summary>
    /// State of the data collection as the tray icon shows it: green when enabled, orange with warnings or with
    /// settings that a restart would change, red otherwise.
    /// </summary>
    public enum ControllerStateMachine {
        /// <summary>The service does not answer.</summary>
        Disconnected,
        /// <summary>The service runs but collects nothing.</summary>
        Disabled,
        /// <summary>Collecting, but not switched on for after a restart.</summary>
        Settings,
        /// <summary>Collecting, but the MXS is not connected or the service needs a restart.</summary>
        EnabledWithWarnings,
        Enabled
    }
}
