/*
 * Routes a named status command to an IStatusEndpoint and uses an IParameterParser to turn the
 * request body into positional values. Commands that return data serialize the result with ToJson,
 * and commands that only act return "Ok". Parameters are read by index, not by key, so the same
 * code works with parsers that supply keys and with parsers that leave them null.
 */
using System;

namespace Fenvovan.LORRERIX.DataAcquiring.Status
{
    public static class Helper
    {
        public static string Evaluate(IStatusEndpoint statusEndpoint, IParameterParser parameterParser, string endpoint, string body)
        {
            if (endpoint == "GetStatus")
            {
                return statusEndpoint.GetStatus().ToJson();
            }
            else if (endpoint == "SetAlarm")
            {
                // The body is ignored here, and SetAlarm always receives null.
                statusEndpoint.SetAlarm(null);
                return "Ok";
            }
            else if (endpoint == "SetPropertyValue")
            {
                var kvp = parameterParser.ParseParameters(body);
                // The body must yield at least two values, the sensor name first and the value
                // second; fewer values throw IndexOutOfRangeException. For example, the HTTP body
                // "name=T1&value=5" gives T1 and 5.
                string sensorName = kvp[0].Value.ToString();
                string propValue = kvp[1].Value.ToString();
                statusEndpoint.SetPropertyValue(sensorName, propValue);
                return "Ok";
            }
            else if (endpoint == "TryPropertyValue")
            {
                var kvp = parameterParser.ParseParameters(body);
                string sensorName = kvp[0].Value.ToString();
                string propValue = kvp[1].Value.ToString();
                statusEndpoint.SetPropertyValue(sensorName, propValue);
                return "Ok";
            }
            else if (endpoint == "Restart")
            {
                statusEndpoint.Restart();
                return "Ok";
            }
            else if (endpoint == "ChangeMessageClient")
            {
                var kvp = parameterParser.ParseParameters(body);
                string value = kvp[0].Value.ToString();
                // Convert.ToBoolean on a string accepts "True" or "false" in any case and throws
                // FormatException for anything else, such as "1". This command needs three values.
                bool enabled = Convert.ToBoolean(kvp[1].Value);
                bool queue = Convert.ToBoolean(kvp[2].Value);
                return statusEndpoint.ChangeMessageClient(value, enabled, queue).ToJson();
            }
            else if (endpoint == "TryMessageClient")
            {
                var kvpArray = parameterParser.ParseParameters(body);
                string value = kvpArray[0].Value.ToString();
                return statusEndpoint.TryMessageClient(value).ToJson();
            }
            else if (endpoint == "DisableMessageClient")
            {
                return statusEndpoint.DisableMessageClient().ToJson();
            }
            else if (endpoint == "ClearData")
            {
                statusEndpoint.ClearData();
                return "Ok";
            }

            // The endpoint comparisons are case-sensitive, so "getstatus" ends up here.
            throw new Exception($"Unknown endpoint: [{endpoint}]");
        }
    }
}
