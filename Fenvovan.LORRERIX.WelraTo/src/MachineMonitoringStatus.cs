using Fenvovan.LORRERIX.DataAcquiring;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Fenvovan.LORRERIX.WelraTo {
	/// <summary>
	/// The data of a monitoring message.
	/// </summary>
	public interface IMachineMonitoringStatus {
		Dictionary<string, object> GetData();
	}

	/// <summary>
	/// The service's version, the disk it works on, its status and whether it needs a restart.
	/// </summary>
	public class MachineMonitoringStatus : IMachineMonitoringStatus {
		private readonly ServiceStatusEndpoint _statusEndpoint;
		private readonly IErrorLogger _errorLogger;

		public MachineMonitoringStatus(ServiceStatusEndpoint statusEndpoint, IErrorLogger errorLogger) {
			_statusEndpoint = statusEndpoint;
			_errorLogger = errorLogger;
		}

		public Dictionary<string, object> GetData() {
			var status = _statusEndpoint.GetStatus();
			return new Dictionary<string, object>() {
				{ "Version", typeof(MachineMonitoringStatus).Assembly.GetName().Version.ToString() },
				{ "Disk", GetDisk() },
				{ "DeviceStatus", status },
				{ "RestartNeeded", status.AdsReloadNeeded || status.HmiRestartNeeded },
			};
		}

		/// <summary>
		/// The disk mounted at the longest root that holds the working directory; null when it can not be read.
		/// </summary>
		public Dictionary<string, object> GetDisk() {
			try {
				var path = Directory.GetCurrentDirectory();
				var drive = DriveInfo.GetDrives()
					.Where(x => x.IsReady && path.StartsWith(x.RootDirectory.FullName, StringComparison.OrdinalIgnoreCase))
					.OrderByDescending(x => x.RootDirectory.FullName.Length)
					.First();
				return new Dictionary<string, object>() {
					{ "Name", drive.Name },
					{ "TotalMb", drive.TotalSize / (1024 * 1024) },
					{ "FreeMb", drive.AvailableFreeSpace / (1024 * 1024) },
				};
			} catch (Exception ex) {
				_errorLogger.Log("Disk space can not be read.", ex, ErrorLevel.Warning);
				return null;
			}
		}
	}
}
