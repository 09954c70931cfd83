/*
 * An exception type that carries only a message.
 */
namespace Fenvovan.LORRERIX.WelraTo.Events.Parser
{
    using System;

    public class MetaParserException : Exception
    {
        public MetaParserException(string message)
            : base(message)
        {
        }
    }
}
