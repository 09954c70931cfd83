/*
 * Forwards a watched text file as Log event messages. A FileSystemWatcher on one directory and
 * file name fires on each last-write change. The handler then reads the whole file and drops a
 * repeat of the same content within about a second. It queues a message whose data holds the name
 * taken from the first line and the lines shaped like META markers. SafeEventHandler logs any
 * handler exception instead of letting it reach the watcher, and Dispose stops notifications
 * before releasing the watcher.
 */
namespace Fenvovan.LORRERIX.WelraTo.Events
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;

    using Fenvovan.LORRERIX.DataAcquiring;
    using Fenvovan.LORRERIX.DataAcquiring.Events;
    using Fenvovan.LORRERIX.DataAcquiring.Json;
    using Fenvovan.Hmi.Logic.EventDatabase;

    public class EventClientAsFileWatcher : IEventClient
    {
        private const string testPath = @"C:\Fenvovan\Target";

        private const string testFilter = "target.txt";

        public readonly IMessageService MessageService;

        private readonly IErrorLogger _errorLogger;

        private readonly FileSystemWatcher _fsw;

        public short[] Version => new short[] { 1, 0, 3 };

        public bool Enabled => true;

        public bool HMIRestartNeeded => false;

        public int IdleReasonsVersion => -2;

        public EventClientSource Source => EventClientSource.FileSystemWatcher;

        public EventClientAsFileWatcher(
            IMessageService messageService, IErrorLogger errorLogger, string path = testPath, string filter = testFilter)
        {
            this.MessageService = messageService;
            this._errorLogger = errorLogger;
            try
            {
                // A missing directory throws here; it is only logged, leaving _fsw null, which
                // Dispose allows for.
                this._fsw = new FileSystemWatcher(path, filter);
                // Only LastWrite changes are reported, so renames and attribute changes trigger
                // nothing.
                this._fsw.NotifyFilter = NotifyFilters.LastWrite;
                this._fsw.Changed += this.SafeEventHandler;
                this._fsw.EnableRaisingEvents = true;
            }
            catch (Exception ex)
            {
                this._errorLogger.Log(ex.ToString(), ErrorLevel.critical);
            }
        }

        /// <summary>
        /// Static, so repeat detection spans all instances: the hash of the last text read and the
        /// time until which the same hash counts as a repeat.
        /// </summary>
        private static KeyValuePair<int, DateTime> _lastHash = new KeyValuePair<int, DateTime>(-1, DateTime.UtcNow);

        public void SafeEventHandler(object sender, FileSystemEventArgs args)
        {
            try
            {
                this.EventHandler(sender, args);
            }
            catch (Exception ex)
            {
                this._errorLogger.Log(ex.ToString(), ErrorLevel.critical);
            }
        }

        public void EventHandler(object sender, FileSystemEventArgs args)
        {
            if (args.ChangeType == WatcherChangeTypes.Changed || args.ChangeType == WatcherChangeTypes.Created)
            {
                var fname = args.FullPath;
                var dtn = DateTime.UtcNow;
                var bytes = File.ReadAllBytes(fname);
                var text = Encoding.UTF8.GetString(bytes);
                var hash = new KeyValuePair<int, DateTime>(text.GetHashCode(), DateTime.UtcNow + new TimeSpan(0, 0, 1));

                // The window slides. With writes of identical text at 0, 0.5 and 1.2 s, only the
                // first is sent, because the 0.5 s repeat moves the limit to 1.5 s.
                if (text.GetHashCode() == _lastHash.Key && _lastHash.Value > DateTime.UtcNow)
                {
                    _errorLogger.Log("Throwing away duplicate", ErrorLevel.critical);

                    _lastHash = hash;
                    return;
                }

                _lastHash = hash;

                // "\r\n" is listed first so a Windows line break splits once, not into an extra
                // empty line. Empty lines are kept, and the result always has at least one
                // element.
                var strings = text.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
                var fileName = GetFileName(strings);
                var metaLines = GetMetaLines(strings).Cast<object>().ToList();

                var data = new Dictionary<string, object> { { "MetaLines", metaLines }, { "Filename", fileName } };

                var json = new JsonBuilder(
                    new Dictionary<string, object>
                        {
                            { "Version", this.Version },
                            { "MachineId", this.MessageService.MessageClient.MachineId },
                            { "CreationDate", dtn },
                            { "EventType", TypeOfEvent.Log.ToString() },
                            { "Data", data },
                            { "Extended", new Dictionary<string, object>() },
                            { "Errors", new List<object>() },
                            { "Implementation", EventClientSource.FileSystemWatcher.ToString() },
                            { "ForwardedTime", DateTime.UtcNow }
                        }).ToJson();

                this.MessageService.MessageClient.EnqueueMessage(json, "event");
            }
        }

        /// <summary>
        /// Strips every leading '(' and trailing ')' from the first line, then whitespace, so
        /// "(PART_1 )" gives "PART_1". It returns null only for an empty array.
        /// </summary>
        public static string GetFileName(string[] input)
        {
            if (input.Length == 0)
            {
                return null;
            }
            else
            {
                return input[0].TrimStart('(').TrimEnd(')').Trim();
            }
        }

        /// <summary>
        /// Keeps lines that start with "(%%META", end with ')' and are at least 10 characters long:
        /// "(%%META-X)" passes, but the 9-character "(%%METAX)" does not.
        /// </summary>
        public static List<string> GetMetaLines(string[] input)
        {
            var starter = "(%%META";
            var end = ')';

            var lines = new List<string>();
            foreach (var line in input)
            {
                if (line.Length > starter.Length + 2 && line.StartsWith(starter) && line[line.Length - 1] == end)
                {
                    lines.Add(line);
                }
            }

            return lines;
        }

        public void Dispose()
        {
            if (this._fsw != null)
            {
                // Raising is switched off first, so no further Changed callbacks start during
                // disposal.
                this._fsw.EnableRaisingEvents = false;
                this._fsw.Dispose();
            }
        }
    }
}
