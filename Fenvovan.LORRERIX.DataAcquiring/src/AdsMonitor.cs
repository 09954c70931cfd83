using System;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using Fenvovan.LORRERIX.DataAcquiring.Config;

namespace Fenvovan.LORRERIX.DataAcquiring
{
    /// <summary>
    /// Monitor of the PLC connection: release mode, connection, read and the variables the
    /// counters need, in this order. The connector the connection check creates is shared by the
    /// later checks and disposed at the end of the run.
    /// </summary>
    public class AdsMonitor : AbstractMonitor<IAdsMonitorCheck>
    {
        /// <summary>
        /// The stages of the ADS diagnostics, in the order they are checked.
        /// </summary>
        public enum Status
        {
            ReleaseMode,
            AdsConnection,
            AdsAutoConnectionParameters,
            AdsRead,
            VariableSet,
            VariableProductionSet
        }

        private IAdsConnector _connector;

        public AdsMonitor(ProgramSettings settings,
            Action<ICheck> testStarted,
            Action<IMonitor, ICheck, bool> changedStatus,
            Action<string, bool> debugOutput,
            IErrorLogger errorLogger)
            : base(settings, changedStatus, testStarted, debugOutput, errorLogger) { }

        protected override IAdsMonitorCheck[] GetChecks(Action<string, bool> debugOutput)
        {
            return new IAdsMonitorCheck[]
            {
                new ReleaseModeCheck(),
                new AdsConnectionCheck(),
                new ADSGetConnectionParamsCheck(),
                new AdsReadCheck(),
                new VariableSetCheck(),
                new VariableProductionSetCheck(),
                new VariableChangeCheck(debugOutput)
            };
        }

        protected override void DisposeAction()
        {
            (_connector as IDisposable)?.Dispose();
            _connector = null;
        }

        protected override bool InternalRunCheck(IAdsMonitorCheck check)
        {
            return check.TestAction(_programSettings, ref _connector);
        }

        protected override void InternalDisposeCheck(IAdsMonitorCheck check)
        {
            check.DisposeAction(_connector);
        }

        public override string Name
        {
            get { return "Ads"; }
        }

        /// <summary>
        /// Without the PLC connection no data is collected.
        /// </summary>
        public override Severity Severity
        {
            get { return Severity.ERROR; }
        }

        public override string SevirityMessage
        {
            get { return "No data will be collected from the PLC"; }
        }
    }
}
