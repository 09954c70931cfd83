using System;
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.DataAcquiring.Status.NamedPipes
{
    public class ParameterParserNamedPipes : IParameterParser
    {
        /// <summary>
        /// Keys are always null, so callers must read values by position.
        /// </summary>
        public KeyValuePair<string, object>[] ParseParameters(string body)
        {
            // NamedPipes does not support queries in URL
            // All parameters are in body, separated by new lines
            string[] parameters = body.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            var result = new KeyValuePair<string, object>[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                result[i] = new KeyValuePair<string, object>(null, parameters[i]);
            }
            return result;
        }
    }
}
