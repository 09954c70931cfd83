using System.Collections.Generic;

namespace Fenvovan.LORRERIX.DataAcquiring.Status
{
    /// <summary>
    /// Reads the parameters of a control request from its body, in the order they were sent.
    /// </summary>
    public interface IParameterParser
    {
        KeyValuePair<string, object>[] ParseParameters(string body);
    }
}
