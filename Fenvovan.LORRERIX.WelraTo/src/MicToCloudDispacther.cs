namespace Fenvovan.LORRERIX.WelraTo
{
    using System;

    using Fenvovan.LORRERIX.DataAcquiring;
    using Fenvovan.LORRERIX.Mic;
    using Fenvovan.LORRERIX.Mic.Processors;

    /// <summary>
    /// Presents itself as a message client but routes every enqueued message through a Dispatcher,
    /// while status and lifetime calls go straight to the wrapped client.
    /// </summary>
    public class MicToCloudDispacther : IMessageClient
    {
        public readonly IMessageClient RabbitClient;

        public readonly Dispatcher Dispatcher;

        public readonly IMetricsReporter MetricsReporter;

        public MicToCloudDispacther(
            IMessageClient rabbitClient, IMetricsReporter metricsReporter, string cnBase64, TimeSpan utilTimespan)
        {
            this.RabbitClient = rabbitClient;
            this.MetricsReporter = metricsReporter;
            // The dispatcher gets its own MicMessageClient around the same client, so dispatched
            // output reaches the same queue; its machine id is read once here.
            this.Dispatcher = new Dispatcher(new MicMessageClient(rabbitClient), metricsReporter, rabbitClient.MachineId, cnBase64, utilTimespan);
        }

        #region Delegated BackingClient

        public string MachineId => this.RabbitClient.MachineId;

        public string ComputerName => this.RabbitClient.ComputerName;

        public bool IsFake => this.RabbitClient.IsFake;

        public bool IsEmpty => this.RabbitClient.IsEmpty;

        public bool IsConnected => this.RabbitClient.IsConnected;

        public string Hostname => this.RabbitClient.Hostname;

        public long Count => this.RabbitClient.Count;

        public void Clear()
        {
            this.RabbitClient.Clear();
        }

        public void Dispose()
        {
            // The wrapped client and the metrics reporter, whose timer would go on reporting; the
            // Dispatcher holds nothing to release.
            this.RabbitClient.Dispose();
            (this.MetricsReporter as IDisposable)?.Dispose();
        }
        #endregion

        public void EnqueueMessage(string message, string data_type = "")
        {
            // Messages never go to the wrapped client directly; the dispatcher decides what is
            // sent. The service's log lines (ipc_error) have no cloud message.
            if (data_type != "ipc_error")
            {
                this.Dispatcher.EnqueueMessage(message, data_type);
            }
        }
    }
}
