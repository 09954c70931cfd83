/*
 * Abstract base for counters evaluated per collector step. It holds the PLC properties for
 * operating mode, process status, cycle start and process, together with name, type and output
 * flags set by the owner, plus an error callback.
 */
using System;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector.GlobalControl;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    public abstract class BaseCounter
    {
        public PlcProperty opMode { get; set; }

        public PlcProperty processStatus { get; set; }

        public PlcProperty cycleStart { get; set; }

        public PlcProperty process { get; set; }

        public string Name { get; set; }
        public Type Type { get; set; }
        public bool Splitter { get; set; }
        public bool WriteToStatus { get; set; }
        public bool WriteToLog { get; set; }

        public Action<string> ErrorAction { get; set; }

        /// <summary>
        /// Derived classes compute a value from the given counter and step, and the result type is
        /// left open as object.
        /// </summary>
        public abstract object Evaluate(BaseCounter counter, BdeCollectorStep step);
    }
}
