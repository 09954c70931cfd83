/*
 * Runs a connector's EvaluateStep on a dedicated named thread that starts as soon as the object is
 * constructed. After each step it waits StepTimeMs, or StepTimeAdsErrorMs when the step returned
 * an exception, and it repeats until StopAndJoin clears the volatile active flag.
 */
using System;
using System.Linq;
using System.Threading;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector.AdsInterface;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector.GlobalControl;
using System.IO.Ports;
using Fenvovan.LORRERIX.DataAcquiring.Config;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    public class AdsConnectorThread
    {
        public readonly IAdsConnector Connector;
        public readonly Action<AdsConnectorCallbackAttributeType> Callback;
        public readonly int StepTimeMs;
        public readonly int StepTimeAdsErrorMs;

        private readonly Thread _thread;

        public AdsConnectorThread(int stepTimeMs, int stepTimeAdsErrorMs, IAdsConnector connector, Action<AdsConnectorCallbackAttributeType> callback)
        {
            Connector = connector;
            StepTimeMs = stepTimeMs;
            StepTimeAdsErrorMs = stepTimeAdsErrorMs;
            Callback = callback;
            _thread = new Thread(MainLoop);
            _thread.Name = "AdsConnectorThread";
            _thread.Start();
        }

        /// <summary>
        /// Volatile so that the loop thread sees a StopAndJoin issued from another thread.
        /// </summary>
        volatile bool active = true;

        public void StopAndJoin()
        {
            active = false;
            // Skips Join when called from the loop thread itself, since a thread joining itself
            // would block forever.
            if (Thread.CurrentThread != _thread)
            {
                _thread.Join();
            }
        }
        
        public void MainLoop()
        {
            while (active)
            {
                var sleep = Connector.EvaluateStep(Callback)==null ? StepTimeMs : StepTimeAdsErrorMs;
                // A thread joining itself never returns early, so this acts as a wait of the given
                // length.
                _thread.Join(sleep);
            }
        }

        public bool IsAlive()
        {
            return _thread.IsAlive;
        }
    }
}
