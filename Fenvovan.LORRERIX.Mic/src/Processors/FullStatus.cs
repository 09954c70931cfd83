using Fenvovan.LORRERIX.Mic.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenvovan.LORRERIX.Mic.Processors
{
    /// <summary>
    /// Adds up the time spent in each machine state; states that are equal (MonitoringStatus.Equals)
    /// share one entry.
    /// </summary>
    public class FullStatus
    {
        private readonly Dictionary<MonitoringStatus, TimeSpan> _durations = new Dictionary<MonitoringStatus, TimeSpan>();

        public MonitoringParsed LastMessage { get; private set; }

        public void UpdateJob(MonitoringParsed message, TimeSpan duration)
        {
            LastMessage = message;
            _durations.TryGetValue(message.Status, out TimeSpan total);
            _durations[message.Status] = total + duration;
        }

        public IEnumerable<StateOut> States()
        {
            return _durations.Select(x => new StateOut(x.Key, x.Value));
        }
    }
}
