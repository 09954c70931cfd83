/*
 * Supplies do-nothing implementations of the acquisition interfaces. The profile callback ignores
 * every event, the data acquirer only holds its collaborators in settable properties, the message
 * service owns a client and disposes it with itself, and the message client drops enqueued
 * messages while reporting itself as fake, empty and connected. With these, acquisition code can
 * be wired up without a live message broker.
 */
using System;
using Fenvovan.LORRERIX.DataAcquiring;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;

namespace Fenvovan.LORRERIX.DataAcquiring
{
    public class DefaultProfileCallback : IProfileCallback
    {
        public void OnCallback(Collected collected)
        {
        }
        public void OnSplitterEvent(Collected collected, TimeSpan duration)
        {
        }
        public void OnStart(Collected collected)
        {
        }

        public void Reset()
        {
        }
    }

    /// <summary>
    /// Every property starts null until assigned, and nothing here checks or fills them.
    /// </summary>
    public class DefaultDataAqurirer : IDataAcquirer
    {
        public IMessageClient MessageClient { get; set; }
        public Config.ProgramSettings Settings { get; set; }
        public IFenvovanConnector TestConnector { get; set; }
        public IFenvovanConnector XlabConnector { get; set; }
        public IErrorLogger ErrorLogger { get; set; }
        public IAdsConnector Connector { get; set; }
        public Snapshot.ISnapshotFileDb SnapshotFileDb { get; set; }
        public IProfileCallback ProfileCallback { get; set; }
    }

    public class DummyMessageService : IMessageService
    {
        public IMessageClient MessageClient { get; private set; }

        /// <summary>
        /// The service owns the client: disposing the service disposes the client too, so the
        /// client should not be disposed separately.
        /// </summary>
        public DummyMessageService(IMessageClient messageClient)
        {
            MessageClient = messageClient;
        }

        public void Dispose()
        {
            // A service built with a null client throws NullReferenceException here.
            MessageClient.Dispose();
        }
    }

    public class DummyMessageClient : IMessageClient
    {
        /// <summary>
        /// MachineId and ComputerName are always null and Count always zero, so callers get no
        /// identity or backlog from this client.
        /// </summary>
        public string MachineId { get { return null; } }
        public string ComputerName { get { return null; } }
        public bool IsFake { get { return true; } }
        public bool IsEmpty { get { return true; } }
        public bool IsConnected { get { return true; } }
        public long Count { get { return 0; } }
        public string Hostname { get; }

        /// <summary>
        /// Hostname is only stored; it defaults to null and affects nothing else.
        /// </summary>
        public DummyMessageClient(string hostname = null)
        {
            Hostname = hostname;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Messages are discarded, which keeps Count at zero and IsEmpty true.
        /// </summary>
        public void EnqueueMessage(string message, string data_type = "")
        {
        }

        public void Clear()
        {
        }
    }
}
