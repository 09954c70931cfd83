/*
 * Appends log messages to loop.log in the working directory, each prefixed by a bracketed UTC
 * round-trip timestamp and a tab; errorLevel is ignored.
 */
using System;
using System.IO;

namespace Fenvovan.LORRERIX.DataAcquiring
{
    /// <inheritdoc />
    public class CallbackErrorLogger : IErrorLogger
    {
        /// <inheritdoc />
        public void Log(string message, ErrorLevel errorLevel = ErrorLevel.Error)
        {
            var timestamp = DateTime.UtcNow.ToString("o");
            File.AppendAllLines("loop.log", new[] {$"[{timestamp}]\t" + message});
        }

        /// <inheritdoc />
        public void Log(string message, Exception ex, ErrorLevel errorLevel = ErrorLevel.Error)
        {
            var timestamp = DateTime.UtcNow.ToString("o");
            // Exception text follows as a separate line.
            File.AppendAllLines("loop.log", new[] { $"[{timestamp}]\t" + message, ex.ToString() });
        }
    }
}
