/*
 * Writes messages to standard output, each prefixed with the current local time; the exception
 * overload adds a tab-indented line carrying the exception's message.
 */
using System;
namespace Fenvovan.LORRERIX.DataAcquiring
{
    public class ConsoleErrorLogger : IErrorLogger
    {
        public void Log(string message, ErrorLevel errorLevel)
        {
            Console.Out.WriteLine("{0} {1}", DateTime.Now, message);
        }

        public void Log(string message, Exception ex, ErrorLevel errorLevel)
        {
            Console.Out.WriteLine("{0} {1}", DateTime.Now, message);
            Console.Out.Write("\t");
            Console.Out.WriteLine(ex.Message);
        }
    }
}
