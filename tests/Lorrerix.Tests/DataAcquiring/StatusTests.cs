/*
 * Drives the status interface through its two request parsers, HTTP form text and
 * newline-separated named pipe text, against a fake endpoint. Helper.Evaluate maps the endpoint
 * name to the endpoint method, gets the parameters from the parser and returns either the JSON of
 * the result or "Ok" for void methods. The fake Endpoint returns fixed status objects and records
 * the void calls it gets, so the test can check which calls arrived and with which arguments.
 */
using System;
using System.Collections.Generic;
using Fenvovan.LORRERIX.DataAcquiring.Events;
using Fenvovan.LORRERIX.DataAcquiring.Json;
using Fenvovan.LORRERIX.DataAcquiring.Monitoring;
using Fenvovan.LORRERIX.DataAcquiring.Status;
using Fenvovan.LORRERIX.DataAcquiring.Status.Http;
using Fenvovan.LORRERIX.DataAcquiring.Status.NamedPipes;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Lorrerix.Tests.DataAcquiring
{
    public class StatusTests
    {
        private class Endpoint : IStatusEndpoint
        {
            /// <summary>
            /// Only the void methods add entries; the methods returning MxsStatus are checked by
            /// their JSON instead.
            /// </summary>
            public readonly List<string> Calls = new List<string>();

            public Status GetStatus()
            {
                return new Status(true, false, true, false, EventClientSource.MicApi, 3,
                    new MxsStatus(true, true, true, false, "mxs", 7), new Dictionary<string, object> { { "Line", "A" } });
            }

            public void SetAlarm(IAlarm alarm) { Calls.Add("SetAlarm"); }
            public void SetPropertyValue(string propertyName, string propertyValue) { Calls.Add(propertyName + "=" + propertyValue); }
            public void Restart() { Calls.Add("Restart"); }
            public MxsStatus ChangeMessageClient(string hostName, bool force, bool permanent) { return new MxsStatus(permanent, true, force, true, hostName, 0); }
            public MxsStatus TryMessageClient(string hostName) { return new MxsStatus(false, true, false, true, hostName, 2); }
            public MxsStatus DisableMessageClient() { return new MxsStatus(false, false, false, true, "", 0); }
            public void ClearData() { Calls.Add("ClearData"); }
        }

        [Fact]
        public void RequestsReachTheEndpointWithTheirParameters()
        {
            var endpoint = new Endpoint();
            var http = new ParameterParserHttp();
            var pipes = new ParameterParserNamedPipes();
            // The JSON has ", " between members, nests the message client status as an object and
            // writes the enum as its name.
            Assert.Equal("{\"AdsActive\":true, \"AdsReloadNeeded\":false, \"EventClientEnabled\":true, \"HmiRestartNeeded\":false, "
                + "\"EventClientSource\":\"MicApi\", \"IdleReasonsVersion\":3, \"Mxs\":{\"Enabled\":true, \"Active\":true, \"Connected\":true, "
                + "\"IsEmpty\":false, \"Hostname\":\"mxs\", \"Count\":7}, \"Properties\":{\"Line\":\"A\"}}", Helper.Evaluate(endpoint, http, "GetStatus", ""));
            // The HTTP parser reads named form fields and URL-decodes them, so B%20C arrives as "B
            // C".
            Assert.Equal("Ok", Helper.Evaluate(endpoint, http, "SetPropertyValue", "name=Line&value=B%20C"));
            // The named pipe parser takes the values in order, one per line, without names.
            Assert.Equal("Ok", Helper.Evaluate(endpoint, pipes, "SetPropertyValue", "Line" + Environment.NewLine + "D"));
            Assert.Equal("{\"Enabled\":false, \"Active\":true, \"Connected\":true, \"IsEmpty\":true, \"Hostname\":\"mxs2\", \"Count\":0}",
                Helper.Evaluate(endpoint, http, "ChangeMessageClient", "host=mxs2&force=true&permanent=False"));
            Assert.Contains("\"Hostname\":\"mxs3\"", Helper.Evaluate(endpoint, pipes, "TryMessageClient", "mxs3"));
            Assert.Contains("\"Active\":false", Helper.Evaluate(endpoint, http, "DisableMessageClient", ""));
            foreach (var name in new[] { "SetAlarm", "Restart", "ClearData" })
            {
                Assert.Equal("Ok", Helper.Evaluate(endpoint, http, name, ""));
            }
            // The void calls arrive in the order sent, and each one answers "Ok".
            Assert.Equal(new[] { "Line=B C", "Line=D", "SetAlarm", "Restart", "ClearData" }, endpoint.Calls);
        }

        [Fact]
        public void ControlCharactersInStringsAreEscaped()
        {
            var json = new JsonBuilder(new Dictionary<string, object> { { "Msg", "a\r\nb\u0001" } }).ToJson();
            Assert.DoesNotContain(json, char.IsControl);
            Assert.Equal("a\r\nb\u0001", (string)JObject.Parse(json)["Msg"]);
        }

        [Fact]
        public void UnknownEndpointIsRefused()
        {
            // Endpoint names are matched case-sensitively, and an unknown name fails with the
            // plain Exception type and this exact message.
            var error = Assert.Throws<Exception>(() => Helper.Evaluate(new Endpoint(), new ParameterParserHttp(), "getstatus", ""));
            Assert.Equal("Unknown endpoint: [getstatus]", error.Message);
        }
    }
}
