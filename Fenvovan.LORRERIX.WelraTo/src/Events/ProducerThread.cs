/*
 * Runs an IProducer on a background thread that the constructor starts: Init once, then
 * ExecuteStep in a loop. It waits StepTimeMs after a step that returns true and FailStepTimeMs
 * after one that returns false. Stop, which Dispose calls, clears the active flag, interrupts the
 * current wait and blocks until the loop ends.
 */
namespace Fenvovan.LORRERIX.WelraTo.Events
{
    using System;
    using System.Threading;

    public class ProducerThread : IProducerThread
    {
        private readonly IProducer _producer;

        public readonly int StepTimeMs;

        public readonly int FailStepTimeMs;

        private readonly Thread _thread;

        public IProducer Producer => this._producer;

        private volatile bool active = true;

        public ProducerThread(int stepTimeMs, int failStepTimeMs, IProducer producer)
        {
            this._producer = producer;
            this.StepTimeMs = stepTimeMs;
            this.FailStepTimeMs = failStepTimeMs;
            this._thread = new Thread(this.MainLoop);
            this._thread.Name = "IProducer";
            this._thread.IsBackground = true;
            this._thread.Start();
        }

        public void Stop()
        {
            this.active = false;
            this._thread.Interrupt();
            this._thread.Join();
        }

        public void MainLoop()
        {
            try
            {
                this._producer.Init();
            }
            catch
            {
                Console.Out.WriteLine("Unable to load producer on START");
            }

            while (this.active)
            {
                try
                {
                    if (this._producer.ExecuteStep())
                    {
                        // Joining its own thread never completes, so this is a timed wait that the
                        // Interrupt from Stop can end early.
                        this._thread.Join(this.StepTimeMs);
                    }
                    else
                    {
                        this._thread.Join(this.FailStepTimeMs);
                    }
                }
                catch (ThreadInterruptedException)
                {
                    // An interrupt after Stop is expected, and the loop then ends on the cleared
                    // flag; one that arrives while still active is rethrown.
                    if (this.active)
                    {
                        throw;
                    }
                }
            }
        }

        public void Dispose()
        {
            this.Stop();
        }
    }
}
