using System;
using Fenvovan.LORRERIX.DataAcquiring.Config;

namespace Fenvovan.LORRERIX.DataAcquiring
{
    /// <summary>
    /// Runs the checks of a monitor one after the other. Each check is announced through
    /// testStarted, and its result goes to changedStatus; an exception counts as a failed check
    /// and is logged. The first failed check ends the run, since the later checks build on it.
    /// </summary>
    public abstract class AbstractMonitor<TCheck> : IMonitor where TCheck : ICheck
    {
        protected ProgramSettings _programSettings;
        private readonly Action<IMonitor, ICheck, bool> _changedStatus;
        private readonly Action<ICheck> _testStarted;
        private readonly Action<string, bool> _debugOutput;
        private readonly IErrorLogger _errorLogger;

        protected AbstractMonitor(ProgramSettings settings,
            Action<IMonitor, ICheck, bool> changedStatus,
            Action<ICheck> testStarted,
            Action<string, bool> debugOutput,
            IErrorLogger errorLogger)
        {
            _programSettings = settings;
            _changedStatus = changedStatus;
            _testStarted = testStarted;
            _debugOutput = debugOutput;
            _errorLogger = errorLogger;
        }

        protected abstract TCheck[] GetChecks(Action<string, bool> debugOutput);

        /// <summary>
        /// Releases what the checks of the run left behind.
        /// </summary>
        protected abstract void DisposeAction();

        protected abstract bool InternalRunCheck(TCheck check);

        protected abstract void InternalDisposeCheck(TCheck check);

        public abstract string Name { get; }

        public abstract Severity Severity { get; }

        public abstract string SevirityMessage { get; }

        public bool Run()
        {
            try
            {
                foreach (var check in GetChecks(_debugOutput))
                {
                    _testStarted(check);
                    bool passed;
                    try
                    {
                        passed = InternalRunCheck(check);
                    }
                    catch (Exception ex)
                    {
                        _errorLogger.Log(Name + ": " + check.Name, ex);
                        passed = false;
                    }
                    finally
                    {
                        InternalDisposeCheck(check);
                    }
                    _changedStatus(this, check, passed);
                    if (!passed)
                    {
                        return false;
                    }
                }
                return true;
            }
            finally
            {
                DisposeAction();
            }
        }
    }
}
