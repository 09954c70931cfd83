/*
 * Parses a URL-encoded body such as "a=1&b=2" into key/value pairs in first-appearance order, with
 * decoded values. A repeated key yields one pair whose values are joined with commas.
 */
using System.Collections.Generic;
using System.Web;

namespace Fenvovan.LORRERIX.DataAcquiring.Status.Http
{
    public class ParameterParserHttp : IParameterParser
    {
        public KeyValuePair<string, object>[] ParseParameters(string body)
        {
            var parameters = HttpUtility.ParseQueryString(body);
            var result = new KeyValuePair<string, object>[parameters.Count];
            for (int i = 0; i < parameters.Count; i++)
            {
                result[i] = new KeyValuePair<string, object>(parameters.GetKey(i), parameters.Get(i));
            };
            return result;
        }
    }
}
