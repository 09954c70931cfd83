using System;

namespace Fenvovan.LORRERIX.DataAcquiring
{
    /// <summary>
    /// Severity of a log entry. Loggers compare levels by their numeric order, so Message, Info and
    /// Warning stay below Error; the other names are aliases of the same levels.
    /// </summary>
    public enum ErrorLevel
    {
        Info,
        Message,
        Warning,
        Warn = Warning,
        Error,
        Fatal,
        CriticalError = Fatal,
        critical = Fatal
    }

    public interface IErrorLogger
    {
        void Log(string message, ErrorLevel errorLevel = ErrorLevel.Error);

        void Log(string message, Exception ex, ErrorLevel errorLevel = ErrorLevel.Error);
    }
}
