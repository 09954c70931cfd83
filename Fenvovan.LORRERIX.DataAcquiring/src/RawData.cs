/*
 * Checks that raw data saving is switched off in the program settings, and provides a monitor that
 * hosts this check. RawDataMonitor passes its settings and callbacks to the AbstractMonitor base.
 * Through overrides it supplies one RawDataEnabledCheck and a run step that calls the check's
 * TestAction with the base's shared _programSettings. The monitor reports itself at INFO level.
 */
using Fenvovan.LORRERIX.DataAcquiring.Config;
using System;

namespace Fenvovan.LORRERIX.DataAcquiring
{
    public class RawDataEnabledCheck : IRawDataCheck
    {
        public Action<string, bool> DebugOutput
        {
            get;
        }

        public string ErrorMessage
        {
            get
            {
                return "Change <SaveRawData> to false in ProgrammSettings.xml if you are not sure that you have enough space to store RAW data";
            }
        }

        public string Name
        {
            get
            {
                return "Raw data saving";
            }
        }

        public string SuccedMessage
        {
            get
            {
                return "Saving raw data is disbled";
            }
        }

        /// <summary>
        /// Returns true only when SaveRawData is false, which matches SuccedMessage, so a settings
        /// file with raw saving enabled makes this return false.
        /// </summary>
        public bool TestAction(ProgramSettings settings)
        {
            return !settings.SaveRawData;
        }
    }

    /// <summary>
    /// Mointor for started raw data saving
    /// Type of checks is RawDataEnabledCheck
    /// </summary>
    public class RawDataMonitor : AbstractMonitor<IRawDataCheck>
    {
        /// <summary>
        /// Raw data monitor initialization
        /// </summary>
        /// <param name="settings">programm settings file</param>
        /// <param name="testStarted">Subscribe for test started</param>
        /// <param name="changedStatus">Subscribe for status changed</param>
        /// <param name="debugOutput">debug output function</param>
        /// <param name="errorLogger">error logger for exceptions</param>
        public RawDataMonitor(ProgramSettings settings,
            Action<ICheck> testStarted,
            Action<IMonitor, ICheck, bool> changedStatus,
            Action<string, bool> debugOutput,
            IErrorLogger errorLogger
            )
            : base(settings, changedStatus, testStarted, debugOutput, errorLogger) { }

        #region implementation
        /// <summary>
        /// Builds a new one-element array on each call, so every caller gets its own check
        /// instance.
        /// </summary>
        protected override IRawDataCheck[] GetChecks(Action<string, bool> debugOutput)
        {
            return new IRawDataCheck[]{
                new RawDataEnabledCheck()
            };
        }
        protected override void DisposeAction()
        {
            //none
        }
        /// <summary>
        /// Reads the settings instance held by the base class, so the result reflects SaveRawData
        /// as it stands when the check runs.
        /// </summary>
        protected override bool InternalRunCheck(IRawDataCheck check)
        {
            return check.TestAction(_programSettings);
        }
        protected override void InternalDisposeCheck(IRawDataCheck check)
        {
            //nothing
        }
        #endregion
        #region Providing information for external sources
        public override string Name
        {
            get
            {
                return "RawData";
            }
        }

        public override Severity Severity
        {
            get
            {
                // Fixed at INFO and paired with SevirityMessage.
                return Severity.INFO;
            }
        }

        public override string SevirityMessage
        {
            get
            {
                return "Raw data will be saved";
            }
        }
        #endregion
    }
}
