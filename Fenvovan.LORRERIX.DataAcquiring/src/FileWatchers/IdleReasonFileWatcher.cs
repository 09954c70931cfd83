using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Fenvovan.LORRERIX.DataAcquiring.FileWatchers
{
    /// <summary>
    /// The idle reasons the HMI offers, &lt;global-reporter-idle-reasons&gt;&lt;reason id="3"&gt;text&lt;/reason&gt;,
    /// by id. The file is read at construction and again each time it is written.
    /// </summary>
    public class IdleReasonFileWatcher : IUpdatableLookup<int, KeyValuePair<int, string>>
    {
        private readonly IErrorLogger _errorLogger;
        private readonly string _fileName;
        private readonly FileSystemWatcher _watcher;
        private readonly object _lock = new object();
        private Dictionary<int, string> _reasons = new Dictionary<int, string>();

        public DateTime Modified { get; private set; }
        public int ActiveVersion { get; private set; }

        public IdleReasonFileWatcher(IErrorLogger errorLogger, string folder, string fileName)
        {
            _errorLogger = errorLogger;
            // Joined as text, as the updater writes it: on Linux the Windows path is one file name in the working
            // directory, so the watcher watches the folder the full path names and picks the file's events itself
            // (Mono takes a backslash in a filter for an escape).
            _fileName = Path.GetFullPath(folder + fileName);
            Load();

            _watcher = new FileSystemWatcher(Path.GetDirectoryName(_fileName));
            FileSystemEventHandler changed = (sender, args) =>
            {
                if (string.Equals(args.Name, Path.GetFileName(_fileName), StringComparison.OrdinalIgnoreCase))
                {
                    Load();
                }
            };
            _watcher.Changed += changed;
            _watcher.Created += changed;
            _watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// An unknown id gives a null text.
        /// </summary>
        public KeyValuePair<int, string> GetDescription(int key)
        {
            string text;
            _reasons.TryGetValue(key, out text);
            return new KeyValuePair<int, string>(key, text);
        }

        /// <summary>
        /// One write raises several events; the file is read again only when its write time changed.
        /// </summary>
        private void Load()
        {
            lock (_lock)
            {
                try
                {
                    if (!File.Exists(_fileName))
                    {
                        _errorLogger.Log("Idle reasons file [" + _fileName + "] does not exist.", ErrorLevel.Warning);
                        return;
                    }
                    var modified = File.GetLastWriteTime(_fileName);
                    if (ActiveVersion > 0 && modified == Modified)
                    {
                        return;
                    }
                    var list = Deserializer.Deserialize<IdleReasonList>(_fileName);
                    _reasons = (list.Reasons ?? new List<IdleReason>()).ToDictionary(x => x.Id, x => x.Text);
                    Modified = modified;
                    ActiveVersion++;
                }
                catch (Exception ex)
                {
                    // A file still being written is read again at its next change.
                    _errorLogger.Log("Idle reasons file [" + _fileName + "] can not be read.", ex, ErrorLevel.Warning);
                }
            }
        }

        public void Dispose()
        {
            _watcher.EnableRaisingEvents = false;
            _watcher.Dispose();
        }
    }

    [XmlRoot(ElementName = "global-reporter-idle-reasons")]
    public class IdleReasonList
    {
        [XmlElement("reason")]
        public List<IdleReason> Reasons { get; set; }
    }

    public class IdleReason
    {
        [XmlAttribute(AttributeName = "id")]
        public int Id { get; set; }

        [XmlText]
        public string Text { get; set; }
    }
}
