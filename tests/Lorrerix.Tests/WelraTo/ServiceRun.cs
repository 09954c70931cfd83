using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Fenvovan.LORRERIX.DataAcquiring.Config;
using Lorrerix.Tests.DataAcquiring;
using Newtonsoft.Json.Linq;
using RabbitMQ.Client;
using Xunit;

namespace Lorrerix.Tests.WelraTo
{
    /// <summary>
    /// The service run as the README runs it: the built service copied into a folder of its own (with the PLC
    /// stand-in's project file of a new Plc), ProgramSettings from the test, the shipped RabbitSettings, the HMI's
    /// process names at their fixed path, started there with mono-service and stopped with kill. A queue bound to
    /// data_input under the service's routing keys collects what it sends.
    /// </summary>
    public sealed class ServiceRun : IDisposable
    {
        public static readonly string[] RoutingKeys = { "measurement", "ipc_monitoring", "ipc_error", "event" };
        public readonly Plc Plc = new Plc();
        public readonly string Folder;
        public readonly List<KeyValuePair<string, string>> Messages = new List<KeyValuePair<string, string>>();
        public readonly Dictionary<string, string> Variables = new Dictionary<string, string>();
        private readonly string queue = "welrato_" + Guid.NewGuid().ToString("N");
        private readonly IConnection connection;
        private readonly IModel channel;
        private int pid;

        /// <param name="routingKeys">the keys to collect, when others than RoutingKeys</param>
        public ServiceRun(Action<ProgramSettings> settings, params string[] routingKeys)
        {
            Folder = Path.GetDirectoryName(Plc.Settings.Tpy);
            foreach (var file in Directory.GetFiles(Plc.Output).Where(x => new[] { ".dll", ".exe", ".config", ".so" }.Contains(Path.GetExtension(x))))
            {
                File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
            }
            Directory.CreateDirectory(Path.Combine(Folder, "Config"));
            File.Copy(Path.Combine(Plc.Output, "Config", "RabbitSettings.xml"), Path.Combine(Folder, "Config", "RabbitSettings.xml"));
            File.Copy(Path.Combine(Plc.Output, "Config", "ProcessNames.xml"), Path.Combine(Folder, @"C:\Fenvovan\Hmi\Web\cfg\ProcessNames.xml"));
            Plc.Settings.StepTime = 50;
            Plc.Settings.SplitDuration = 500;
            settings(Plc.Settings);
            using (var writer = new StreamWriter(Path.Combine(Folder, "Config", "ProgramSettings.xml")))
            {
                new XmlSerializer(typeof(ProgramSettings)).Serialize(writer, Plc.Settings);
            }

            connection = new ConnectionFactory { HostName = "localhost", UserName = "lorrerix", Password = "lorrerix" }.CreateConnection();
            channel = connection.CreateModel();
            channel.ExchangeDeclare("data_input", ExchangeType.Topic, true);
            channel.QueueDeclare(queue, false, false, true);
            foreach (var key in routingKeys.Length > 0 ? routingKeys : RoutingKeys)
            {
                channel.QueueBind(queue, "data_input", key);
            }
        }

        public string Lock => Path.Combine(Folder, "service.lock");

        public string Log
        {
            get
            {
                var file = Path.Combine(Folder, @"C:\lorrerix.log");
                // mono-service writes its lock file before it starts the service, which makes the log.
                if (!File.Exists(file))
                {
                    return "";
                }
                using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Starts the service and waits until its Init is done (or the log shows the given text).
        /// </summary>
        public void Start(string done = "Initialization done")
        {
            Run("mono-service", "-l:" + Lock, "Fenvovan.LORRERIX.WelraTo.exe");
            WaitFor(() => File.Exists(Lock) && File.ReadAllText(Lock).Trim() != "");
            pid = int.Parse(File.ReadAllText(Lock).Trim());
            WaitFor(() => Log.Contains(done));
        }

        /// <summary>
        /// Ends the service as the README does and waits until its process is gone.
        /// </summary>
        public void Stop()
        {
            Run("kill", pid.ToString());
            WaitFor(() => !Directory.Exists("/proc/" + pid));
            pid = 0;
        }

        public JObject Status() => JObject.Parse(Post("GetStatus"));

        /// <summary>
        /// A control request with its parameters as a query string in the body; an error answer gives its status
        /// code, a space and its text.
        /// </summary>
        public string Post(string endpoint, string body = "")
        {
            using (var client = new WebClient())
            {
                try
                {
                    return client.UploadString("http://localhost:8765/" + endpoint, body);
                }
                catch (WebException ex) when (ex.Response != null)
                {
                    using (var reader = new StreamReader(ex.Response.GetResponseStream()))
                    {
                        return (int)((HttpWebResponse)ex.Response).StatusCode + " " + reader.ReadToEnd();
                    }
                }
            }
        }

        /// <summary>
        /// The messages received so far, with the ones the broker holds now; JSON ones parsed.
        /// </summary>
        public List<JObject> Of(string routingKey)
        {
            BasicGetResult result;
            while ((result = channel.BasicGet(queue, true)) != null)
            {
                Messages.Add(new KeyValuePair<string, string>(result.RoutingKey, Encoding.UTF8.GetString(result.Body.ToArray())));
            }
            return Messages.Where(x => x.Key == routingKey).Select(x => x.Key == "ipc_error" ? new JObject { { "Text", x.Value } } : JObject.Parse(x.Value)).ToList();
        }

        public static void WaitFor(Func<bool> condition, int seconds = 20)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
                Thread.Sleep(100);
            }
        }

        private void Run(string program, params string[] args)
        {
            var start = new ProcessStartInfo(program, string.Join(" ", args)) { UseShellExecute = false, WorkingDirectory = Folder };
            foreach (var variable in Variables)
            {
                start.EnvironmentVariables[variable.Key] = variable.Value;
            }
            using (var process = Process.Start(start))
            {
                process.WaitForExit();
            }
        }

        public void Dispose()
        {
            if (pid != 0)
            {
                Run("kill", "-9", pid.ToString());
            }
            channel.QueueDelete(queue);
            connection.Close();
            Directory.Delete(Folder, true);
        }
    }
}
