/*
 * A failed input line, kept as both message and Line, with the parse error as inner exception.
 */
namespace Fenvovan.LORRERIX.WelraTo.Events
{
    using System;

    public class ParseException : Exception
    {
        public readonly string Line;
        public ParseException(string line, Exception exception)
            : base(line, exception)
        {
            this.Line = line;
        }
    }
}
