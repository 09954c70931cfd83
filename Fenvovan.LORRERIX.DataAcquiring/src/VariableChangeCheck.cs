/*
 * Waits up to about a minute for a value in .PDC_READ to change, polling the ADS connector every
 * 10 ms and passing each read through a test connector built from TestCounters.xml. The first step
 * is evaluated and its result dropped, so only later steps can count as a change. A change is
 * reported when the test connector's EvaluateStep returns a non-null Splitter. Progress and the
 * result go through the DebugOutput callback given to the constructor.
 */
using System;
using System.Threading;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using Fenvovan.LORRERIX.DataAcquiring.Config;

namespace Fenvovan.LORRERIX.DataAcquiring
{
    /// <summary> Checks whether variable changed properly </summary>
    public class VariableChangeCheck : IAdsMonitorCheck
    {
        public VariableChangeCheck(Action<string, bool> debugOutput)
        {
            // The callback must be non-null, since TestAction calls it without checking.
            this.DebugOutput = debugOutput;
        }

        /// <summary> <see cref="ICheck"/> </summary>
        public string ErrorMessage
        {
            get { return "Nothing changed in .PDC_READ. Try changing mode (automatic to manual) in HMI to force change and enable global reporter in >>Plc Config<< !"; }
        }

        /// <summary> <see cref="ICheck"/> </summary>
        public string Name { get { return "Variable change"; } }

        /// <summary> <see cref="IAdsMonitorCheck"/> </summary>
        public AdsMonitor.Status Status { get { return AdsMonitor.Status.AdsRead; } }

        /// <summary> <see cref="ICheck"/> </summary>
        public string SuccedMessage { get { return "At least one importand variable change was detected."; } }

        /// <summary> <see cref="IAdsMonitorCheck"/> </summary>
        public bool TestAction(ProgramSettings settings, ref IAdsConnector connector)
        {
            IFenvovanConnector testConnector = new FenvovanConnector(connector.PdcRead.ReverseIndex, (dict) =>
                new XmlCounters("./Config/Counters/TestCounters.xml", dict), null, ErrorClass.Warning);
            
            string change = null;
            Action<AdsConnectorCallbackAttributeType> discardCallback = (attributes) =>
            {
                //simple fill counter vars
                var result = testConnector.EvaluateStep(attributes.Duration, attributes.BinaryData, attributes.Values);
            };
            Action<AdsConnectorCallbackAttributeType> callback = (attributes) =>
            {
                var result = testConnector.EvaluateStep(attributes.Duration, attributes.BinaryData, attributes.Values);
                if (result.Splitter != null)
                {
                    change = result.Splitter;
                }
            };

            // Counts 10 ms ticks: 6000 ticks give about 60 s, not counting time spent in
            // EvaluateStep; the pre-decrement makes 5999 loop passes.
            int sec = 60 * 100;
            connector.EvaluateStep(discardCallback);
            DebugOutput("Change mode in HMI to <manual> and move <x> axis to find out if .PDC_READ variable is controlled by PLC ...", true);
            while ((sec -= 1) > 0)
            {
                // Every 100 ticks it prints the remaining whole seconds, for example sec 5900
                // prints "Timeout in 59s".
                if(sec % 100 == 0) DebugOutput( $"Timeout in {sec/100}s    ", false);
                connector.EvaluateStep(callback);
                if (change != null)
                {
                    // A null message is sent before the final output on both success and timeout.
                    DebugOutput(null, true);
                    DebugOutput("Property [" + change + "] was changed.", true);
                    return true;
                }
                Thread.Sleep(10);
            }

            DebugOutput(null, true);
            // The check fails if the timeout runs out with no Splitter seen.
            return false;
        }

        /// <summary> <see cref="IAdsMonitorCheck"/> </summary>
        public void DisposeAction(IAdsConnector connector)
        {
            // Stops the ADS connector that TestAction polled.
            connector.Stop();
        }

        /// <summary>  <see cref="IAdsMonitorCheck"/> </summary>
        public Action<string, bool> DebugOutput { get; private set; }
    }

}
