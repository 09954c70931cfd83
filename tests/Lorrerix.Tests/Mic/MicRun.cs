/*
 * Wires a Dispatcher and a MetricsReporter to this one object, which acts as their message client,
 * HTTP client and error logger. Tests feed JSON in through Measure and Event and read back what
 * was published (Published, Of) or posted (Posted). Logging throws, so any error the dispatcher or
 * reporter logs fails the test at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenvovan.LORRERIX.Mic;
using Fenvovan.LORRERIX.Mic.Processors;
using Fenvovan.LORRERIX.Mic.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lorrerix.Tests.Mic
{
    /// <summary>
    /// A Dispatcher with a real MetricsReporter, both handing their output to recording lists.
    /// Input JSON is written with single quotes, which Newtonsoft reads.
    /// </summary>
    public sealed class MicRun : IMicMessageClient, IHttpClient, IMicErrorLogger, IDisposable
    {
        /// <summary>
        /// Message timestamps are given as offsets in seconds from this UTC instant.
        /// </summary>
        public static readonly DateTime T0 = new DateTime(2024, 5, 6, 10, 0, 0, DateTimeKind.Utc);
        public const string Idle = "'Process':2,'ProcessStatus':0,'OpMode':2,'OpModeState':1,'CycleStart':false";
        /// <summary>
        /// Data of a running cut, which utilization reports as CUTTING, where Idle is reported as
        /// IDLE.
        /// </summary>
        public const string Cut = "'Process':2,'ProcessStatus':3,'OpMode':2,'OpModeState':2,'CycleStart':true,'ProgramInProgress':true";

        /// <summary>
        /// Routing key and parsed body of each published message, in publication order.
        /// </summary>
        public readonly List<KeyValuePair<string, JObject>> Published = new List<KeyValuePair<string, JObject>>();
        public readonly List<JObject> Posted = new List<JObject>();
        public readonly MetricsReporter Metrics;
        public readonly Dispatcher Dispatcher;

        public MicRun()
        {
            // Machine id 4711 matches the MachineId that Measure and Event write into every
            // message.
            Metrics = new MetricsReporter(this, this, "machine-cn", "4711");
            // The "cn" passed here is the prefix of the published routing keys that Of matches.
            Dispatcher = new Dispatcher(this, Metrics, "4711", "cn", TimeSpan.FromMinutes(1));
        }

        /// <summary>
        /// Round-trip ("o") format; T(10) is T0 plus 10 s.
        /// </summary>
        public static string T(double seconds) => T0.AddSeconds(seconds).ToString("o");

        public void Measure(int id, double start, double duration, string data, string errors = "[]", string more = "")
        {
            // more is inserted before 'Data' unchanged, so it must end with a comma; errors must
            // be a JSON array.
            Dispatcher.EnqueueMessage($"{{'MachineId':'4711','MessageId':{id},'Timestamp':'{T(start)}','Duration':{duration},'Errors':{errors},{more}'Data':{{{data}}}}}", "measurement");
        }

        public void Event(string type, string data, string extended = "{}", string created = "0001-01-01T00:00:00Z")
        {
            // extended goes into Extended as raw JSON, data into the Data object.
            Dispatcher.EnqueueMessage($"{{'EventType':'{type}','MachineId':'4711','CreationDate':'{created}','Data':{{{data}}},'Extended':{extended}}}", "event");
        }

        /// <summary>
        /// Only messages whose routing key is "cn." plus kind, in publication order.
        /// </summary>
        public List<JObject> Of(string kind) => Published.Where(x => x.Key == "cn." + kind).Select(x => x.Value).ToList();

        public void EnqueueMessage(string data, string routingKey) => Published.Add(new KeyValuePair<string, JObject>(routingKey, JObject.Parse(data)));
        /// <summary>
        /// Serializing and parsing again makes posted dictionaries queryable as JObjects, like
        /// published ones.
        /// </summary>
        public void Post(Dictionary<string, object> data) => Posted.Add(JObject.Parse(JsonConvert.SerializeObject(data)));
        /// <summary>
        /// Throwing turns any logged error into a test failure.
        /// </summary>
        public void Log(string message) => throw new Exception(message);
        public void Log(string message, Exception ex) => throw new Exception(message, ex);
        public void Dispose() => Metrics.Dispose();
    }
}
