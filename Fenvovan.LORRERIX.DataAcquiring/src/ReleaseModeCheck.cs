using System;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using Fenvovan.LORRERIX.DataAcquiring.Config;

namespace Fenvovan.LORRERIX.DataAcquiring
{
    /// <summary> Checks whether Debug/Release mode is configured <see cref="IAdsMonitorCheck"/> </summary>
    public class ReleaseModeCheck : IAdsMonitorCheck
    {
        /// <summary> <see cref="ICheck"/> </summary>
        public string ErrorMessage { get { return "Application is running in DEBUG mode. Set value of <debug> to false in ProgramSettings and restart!"; } }

        /// <summary> <see cref="ICheck"/> </summary>
        public string Name { get { return "Release mode check"; } }

        /// <summary> <see cref="IAdsMonitorCheck"/> </summary>
        public AdsMonitor.Status Status { get { return AdsMonitor.Status.ReleaseMode; } }

        /// <summary> <see cref="ICheck"/> </summary>
        public string SuccedMessage { get { return "Application is running in RELEASE mode."; } }

        /// <summary> <see cref="IAdsMonitorCheck"/> </summary>
        public bool TestAction(ProgramSettings settings, ref IAdsConnector connector)
        {
            // Passes only when the Debug flag in settings is false; the check never touches the
            // connector, so it can run before any connection exists.
            return !settings.Debug;
        }

        /// <summary> <see cref="IAdsMonitorCheck"/> </summary>
        public void DisposeAction(IAdsConnector connector) { }

        /// <summary>  <see cref="IAdsMonitorCheck"/> </summary>
        public Action<string, bool> DebugOutput { get; }
    }

}
