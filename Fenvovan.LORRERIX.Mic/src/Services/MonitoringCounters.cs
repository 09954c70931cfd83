/*
 * Accumulates named non-negative counter values in a dictionary supplied by the caller and updated
 * in place.
 */
using System;
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.Mic.Services
{
	public class MonitoringCounters
	{
		public Dictionary<string, double> Counters;

		public MonitoringCounters(Dictionary<string, double> counters)
		{
			Counters = counters;
		}

		public void Add(string name, double value)
		{
			if (value < 0)
			{
				throw new Exception("Diff is negative !!!!");
			}
			// A missing name starts at 0, so Add("x", 2.5) twice leaves 5.0. A negative value
			// throws above before anything changes.
			double old = Helpers.Get<double>(Counters, name, 0);
			old += value;
			Counters[name] = old;
		}
	}
}
