/*
 * Appends timestamped lines to log.txt in one folder, through a single shared instance.
 * GetInstance defaults to the current directory at call time. It replaces the shared instance
 * whenever a different folder is asked for, so earlier holders keep writing to the old folder
 * through their own references.
 */
using Fenvovan.LORRERIX.Updater.Unpacker;
using Fenvovan.LORRERIX.Updater.UpdaterClient;
using System;
using System.IO;

namespace Fenvovan.LORRERIX.Updater
{
    public class FileLogger : ILogger
    {
        private static FileLogger _instance;

        public readonly string _logFolder;

        public readonly string _logFile;

        public static FileLogger GetInstance(DirectoryInfo path = null)
        {
            path = path ?? new DirectoryInfo(Environment.CurrentDirectory);

            if (_instance == null || _instance._logFolder != path.FullName)
            {
                _instance = new FileLogger(path);
            }

            return _instance;
        }

        private FileLogger(DirectoryInfo path)
        {
            _logFolder = path.FullName;
            _logFile = Path.Combine(_logFolder, "log.txt");
        }
     

        public void Log(string content)
        {
            // Each entry takes the form [local time] message, ending with a newline.
            string result = String.Format("[{0}] {1}{2}", DateTime.Now, content, Environment.NewLine);

            File.AppendAllText(_logFile, result);
        }
    }
}
