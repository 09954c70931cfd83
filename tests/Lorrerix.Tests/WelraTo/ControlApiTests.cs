/*
 * Runs the service through ServiceRun, which copies it into a folder of its own, starts it with
 * mono-service and reads its status, log and broker messages, then drives it with HTTP control
 * requests on localhost. Each test asserts on three things: the reply to each request, the status
 * that GetStatus returns afterwards, and the messages or settings file that follow. Both tests are
 * in the "PLC" collection, so xUnit does not run them in parallel with each other.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Lorrerix.Tests.WelraTo
{
    /// <summary>
    /// The running service's control requests over HTTP on localhost (Restart: ServiceTests).
    /// </summary>
    [Collection("PLC")]
    public class ControlApiTests
    {
        [Fact]
        public void PropertiesShowInTheStatusAndTheAlarmStopsThePlcLoop()
        {
            // The empty settings action keeps the constructor's StepTime 50 and SplitDuration 500;
            // Dispose kills a still running service and deletes its queue and folder.
            using (var service = new ServiceRun(x => { }))
            {
                service.Start();
                Assert.Equal("Ok", service.Post("SetPropertyValue", "name=Temperature&value=21.5"));
                Assert.Equal("Ok", service.Post("TryPropertyValue", "name=Door&value=open"));
                // DeepEquals also compares value types, so the status must report 21.5 as the
                // string "21.5".
                Assert.True(JToken.DeepEquals(new JObject { { "Temperature", "21.5" }, { "Door", "open" } }, service.Status()["Properties"]));

                // Post turns an error response into its status code, a space and its body.
                Assert.Equal("500 Unknown endpoint: [Nope]", service.Post("Nope"));
                // The failure's exception goes with its log line, also into ipc_error.
                ServiceRun.WaitFor(() => service.Of("ipc_error").Any(x => ((string)x["Text"]).Contains("System.Exception: Unknown endpoint: [Nope]")));
                Assert.StartsWith("500 ", service.Post("ChangeMessageClient", "host=localhost"));

                Assert.Equal("Ok", service.Post("SetAlarm"));
                // WaitFor polls every 100 ms and fails the test after 20 seconds.
                ServiceRun.WaitFor(() => !(bool)service.Status()["AdsActive"]);
                Assert.Contains("Error Alarm was invoked", service.Log);
            }
        }

        [Fact]
        public void MessageClientRequestsTestSwapPersistAndDisableTheBroker()
        {
            using (var service = new ServiceRun(x => { }))
            {
                var settings = Path.Combine(service.Folder, "Config", "RabbitSettings.xml");
                service.Start();
                // Connected tells whether the probed host answered.
                Assert.True((bool)JObject.Parse(service.Post("TryMessageClient", "host=127.0.0.1"))["Connected"]);
                Assert.False((bool)JObject.Parse(service.Post("TryMessageClient", "host=nohost.invalid"))["Connected"]);

                // Refused: the host does not answer and force is off. Once the queue is empty all it sent has arrived.
                Assert.False((bool)JObject.Parse(service.Post("ChangeMessageClient", "host=nohost.invalid&force=false&permanent=true"))["Connected"]);
                ServiceRun.WaitFor(() => (bool)service.Status()["Mxs"]["IsEmpty"]);
                // The refused change leaves the client on the shipped host.
                Assert.Equal("localhost", (string)service.Status()["Mxs"]["Hostname"]);
                Assert.DoesNotContain(service.Of("ipc_monitoring"), x => (string)x["MessageType"] == "MxsUrlChanged");

                // The same broker under another name, for good.
                service.Post("ChangeMessageClient", "host=127.0.0.1&force=true&permanent=true");
                // The next status already shows the new host, with no wait.
                Assert.Equal("127.0.0.1", (string)service.Status()["Mxs"]["Hostname"]);
                // permanent=true writes the host into the service's copy of RabbitSettings.xml.
                Assert.Contains("<HostName>127.0.0.1</HostName>", File.ReadAllText(settings));
                ServiceRun.WaitFor(() => service.Of("ipc_monitoring").Any(x => (string)x["MessageType"] == "MxsUrlChanged"));

                // Forced to a host that does not answer, for now: the messages wait until they are cleared.
                service.Post("ChangeMessageClient", "host=nohost.invalid&force=true&permanent=false");
                ServiceRun.WaitFor(() => (int)service.Status()["Mxs"]["Count"] >= 4);
                // permanent=false leaves the file on the host saved before.
                Assert.Contains("<HostName>127.0.0.1</HostName>", File.ReadAllText(settings));
                Assert.Equal("Ok", service.Post("ClearData"));
                // The range tolerates one message left after ClearData.
                Assert.InRange((int)service.Status()["Mxs"]["Count"], 0, 1);

                Assert.False((bool)JObject.Parse(service.Post("DisableMessageClient"))["Active"]);
                Assert.False((bool)service.Status()["Mxs"]["Active"]);
                // Disabling is saved to the same settings file.
                Assert.Contains("<Enabled>false</Enabled>", File.ReadAllText(settings));
            }
        }
    }
}
