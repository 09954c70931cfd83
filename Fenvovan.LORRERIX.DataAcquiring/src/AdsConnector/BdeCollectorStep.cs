using System;
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    /// <summary>
    /// Represents a step in the collection process.
    /// </summary>
    public class BdeCollectorStep
    {
        /// <summary>
        /// Gets or sets the machine state.
        /// </summary>
        public MachineState MachineState { get; set; }
        /// <summary>
        /// Gets or sets the time step.
        /// </summary>
        public TimeSpan Duration { get; set; }
        /// <summary>
        /// Gets or sets the data that was collected during this step.
        /// </summary>
        public Collected Collected { get; set; }
        /// <summary>
        /// Gets all configured counters.
        /// </summary>
        private Dictionary<string, BaseCounter> _counters { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BdeCollectorStep"/> class.
        /// </summary>
        /// <param name="duration">duration of this step</param>
        /// <param name="machineState">current machine state</param>
        /// <param name="collected">data collected during this step</param>
        /// <param name="counters">All configured counters that shall be evaluated</param>
        public BdeCollectorStep(TimeSpan duration, MachineState machineState, Collected collected, Dictionary<string, BaseCounter> counters) {
            MachineState = machineState;
            Collected = collected;
            Duration = duration;
            _counters = counters;
        }

        /// <summary>
        /// Evaluates the counter with the given name using the current collection step.
        /// </summary>
        /// <param name="name">Name of counter that shall be returned</param>
        /// <param name="rootCounter">Counter on whose behalf the evaluation is executed</param>
        /// <returns>The evaluated counter value.</returns>
        public object GetOrEvaluate(string name, BaseCounter rootCounter) {
            // Throws KeyNotFoundException when no counter has this name; the evaluation may in
            // turn call back into this step for other counters.
            return _counters[name].Evaluate(rootCounter, this);
        }
    }
}
