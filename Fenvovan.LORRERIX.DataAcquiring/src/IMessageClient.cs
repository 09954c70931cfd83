using System;

namespace Fenvovan.LORRERIX.DataAcquiring
{
    /// <summary>
    /// Queue of outgoing messages, each sent under a data type (the routing key), for one machine.
    /// </summary>
    public interface IMessageClient : IDisposable
    {
        string MachineId { get; }
        string ComputerName { get; }
        string Hostname { get; }
        bool IsFake { get; }
        bool IsEmpty { get; }
        bool IsConnected { get; }
        /// <summary>
        /// Number of messages waiting to be sent.
        /// </summary>
        long Count { get; }

        void EnqueueMessage(string message, string data_type = "");

        /// <summary>
        /// Drops every waiting message.
        /// </summary>
        void Clear();
    }

    public interface IMessageService : IDisposable
    {
        IMessageClient MessageClient { get; }
    }

    public interface IMachineInfo
    {
        string MachineId { get; }
        string ComputerName { get; }
    }
}
