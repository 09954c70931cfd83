/*
 * Simple elapsed-time watchdog on local wall-clock time. It reports whether at least the interval
 * has passed since construction or the last ResetWatch.
 */
using System;

namespace Fenvovan.LORRERIX.Mic.Services
{
	public class WatchDog
	{
		public DateTime StartWatchTimestamp;
		public TimeSpan Duration;
		private TimeSpan _watchInterval;

		public WatchDog(TimeSpan watchInterval)
		{
			StartWatchTimestamp = DateTime.Now;
			this._watchInterval = watchInterval;
		}

		public void ResetWatch()
		{
			StartWatchTimestamp = DateTime.Now;
		}

		public void ChangeInterval(TimeSpan newWatchInterval)
		{
			// The start time is not reset, so a shorter interval can make the next check true
			// immediately.
			_watchInterval = newWatchInterval;
		}

		public bool IsOutsideWatchInterval()
		{
			// The check is inclusive: with a 30 s interval and a reset at 12:00:00, it returns
			// true from 12:00:30 on.
			return DateTime.Now - StartWatchTimestamp >= _watchInterval;
		}
	}
}
