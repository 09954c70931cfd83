/*
 * Asks the status endpoint for a Periodic monitoring message on a repeating timer, every
 * DataSendingIntervalInSeconds or 300 seconds when that setting is null.
 */
using System;
using System.Timers;
using Fenvovan.LORRERIX.DataAcquiring;
using Fenvovan.LORRERIX.DataAcquiring.Config;

namespace Fenvovan.LORRERIX.WelraTo {
	public class PeriodicStatus : IDisposable {
		Timer _timer;

		public PeriodicStatus(ProgramSettings settings, ServiceStatusEndpoint statusEndpoint) {
			// For example, a setting of 60 becomes an interval of 60000 ms.
			var interval = TimeSpan.FromSeconds(GetDataIntervalInSeconds(settings)).TotalMilliseconds;
			_timer = new Timer(interval);
			// The handler runs on a thread-pool thread, so OnEvent may run at the same time as
			// other calls into the endpoint.
			_timer.Elapsed += (sender, args) => { statusEndpoint.OnEvent(MonitoringMessageType.Periodic); };
			_timer.Start();
		}

		private static int GetDataIntervalInSeconds(ProgramSettings settings) {
			return settings.DataSendingIntervalInSeconds ?? 300;
		}

		public void Dispose() {
			_timer?.Stop();
			_timer?.Dispose();
		}
	}
}
