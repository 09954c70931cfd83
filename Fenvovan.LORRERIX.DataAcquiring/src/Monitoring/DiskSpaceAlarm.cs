using System;
using System.IO;
using System.Linq;

namespace Fenvovan.LORRERIX.DataAcquiring.Monitoring
{
    /// <summary>
    /// Fatal alarm while the disk holding path (the working directory when null) has less free space
    /// than either limit: a share of its size in percent, or a number of megabytes.
    /// </summary>
    public class DiskSpaceAlarm : IAlarm
    {
        private readonly float _percentsOfFreeSpace;
        private readonly int _mbsOfFreeSpace;
        private readonly IErrorLogger _errorLogger;
        private readonly string _path;

        public bool IsFatal => true;

        public DiskSpaceAlarm(float percentsOfFreeSpace, int mbsOfFreeSpace, IErrorLogger errorLogger, string path = null)
        {
            _percentsOfFreeSpace = percentsOfFreeSpace;
            _mbsOfFreeSpace = mbsOfFreeSpace;
            _errorLogger = errorLogger;
            _path = Path.GetFullPath(path ?? Directory.GetCurrentDirectory());
        }

        public bool IsAlarm()
        {
            // The disk is the one mounted at the longest root that holds the path.
            var drive = DriveInfo.GetDrives()
                .Where(x => x.IsReady && _path.StartsWith(x.RootDirectory.FullName, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(x => x.RootDirectory.FullName.Length)
                .First();
            var freeMbs = drive.AvailableFreeSpace / (1024 * 1024);
            var freePercents = 100f * drive.AvailableFreeSpace / drive.TotalSize;
            if (freePercents < _percentsOfFreeSpace || freeMbs < _mbsOfFreeSpace)
            {
                _errorLogger.Log(string.Format("Disk [{0}] has {1} MB ({2:0.0} %) free space left, the limit is {3} MB or {4} %.",
                    drive.Name, freeMbs, freePercents, _mbsOfFreeSpace, _percentsOfFreeSpace), ErrorLevel.Fatal);
                return true;
            }
            return false;
        }
    }
}
