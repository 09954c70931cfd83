using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Fenvovan.LORRERIX.DataAcquiring;
using Fenvovan.LORRERIX.Rabbit.SendBuffer;
using RabbitMQ.Client;

namespace Fenvovan.LORRERIX.Rabbit
{
    /// <summary>
    /// Buffers every message and publishes it from a background thread to the exchange data_input,
    /// under the data type as routing key. A message leaves the buffer only after the broker has
    /// confirmed it, so messages enqueued while the broker is away are sent when it is back.
    /// </summary>
    public class RabbitClient : IMessageClient
    {
        public const string Exchange = "data_input";
        public const int DefaultCapacity = 100000;
        public const string FileBufferFolder = "SendBuffer";

        public readonly RabbitSettings Settings;
        private readonly ISendBuffer _buffer;
        private readonly IErrorLogger _errorLogger;
        private readonly ConnectionFactory _factory;
        private readonly object _connectionLock = new object();
        private readonly ManualResetEvent _stop = new ManualResetEvent(false);
        private readonly Thread _sender;
        private IConnection _connection;
        private IModel _channel;
        private bool _failureLogged;

        public string MachineId { get; }
        public string ComputerName { get; }
        public X509Certificate2 Certificate { get; }
        /// <summary>
        /// Common name of the certificate; null without one.
        /// </summary>
        public string Cn { get; }

        public string Hostname => Settings.HostName;
        public bool IsFake => false;
        public bool IsEmpty => _buffer.Count == 0;
        public long Count => _buffer.Count;
        public bool IsConnected
        {
            get
            {
                var connection = _connection;
                return connection != null && connection.IsOpen;
            }
        }

        /// <summary>
        /// Does not connect: the sender thread does, and keeps trying while the broker is away. A
        /// null buffer means the default one, in files when FileOnlyBuffer is set, else in memory.
        /// </summary>
        public RabbitClient(RabbitSettings settings, ISendBuffer buffer, IErrorLogger errorLogger)
        {
            Settings = settings;
            _buffer = buffer ?? (settings.FileOnlyBuffer
                ? (ISendBuffer)new FileSendBuffer(FileBufferFolder)
                : new MemorySendBuffer(DefaultCapacity));
            _errorLogger = errorLogger;

            // The machine id the messages and the cloud reports carry: the commission number, else the computer name.
            var machineInfo = new MachineInfoMic();
            ComputerName = machineInfo.ComputerName;
            MachineId = machineInfo.MachineId;
            if (!string.IsNullOrEmpty(settings.CertificateFile))
            {
                Certificate = new X509Certificate2(settings.CertificateFile);
                Cn = Certificate.GetNameInfo(X509NameType.SimpleName, false);
            }

            _factory = new ConnectionFactory
            {
                HostName = settings.HostName,
                UserName = settings.UserName,
                Password = settings.Password,
                VirtualHost = settings.VirtualHost,
                AutomaticRecoveryEnabled = false,
                RequestedConnectionTimeout = TimeSpan.FromMilliseconds(settings.ReconnectTimeout)
            };

            _sender = new Thread(SendLoop);
            _sender.Name = "RabbitClient";
            _sender.IsBackground = true;
            _sender.Start();
        }

        /// <summary>
        /// Connects now; throws the broker's exception when that fails.
        /// </summary>
        public void Init()
        {
            lock (_connectionLock)
            {
                Connect();
            }
        }

        public void EnqueueMessage(string message, string data_type = "")
        {
            _buffer.Add(new BufferedMessage(data_type, message));
        }

        public void Clear()
        {
            _buffer.Clear();
        }

        private void Connect()
        {
            CloseConnection();
            _connection = _factory.CreateConnection();
            _channel = _connection.CreateModel();
            _channel.ConfirmSelect();
        }

        private void CloseConnection()
        {
            var connection = _connection;
            _connection = null;
            _channel = null;
            try
            {
                connection?.Dispose();
            }
            catch
            {
                // A connection that broke down can not be closed cleanly; it is gone either way.
            }
        }

        private void SendLoop()
        {
            var wait = 0;
            while (!_stop.WaitOne(wait))
            {
                wait = Settings.TimeBetweenSends;
                lock (_connectionLock)
                {
                    try
                    {
                        if (!IsConnected)
                        {
                            Connect();
                            if (_failureLogged)
                            {
                                _errorLogger.Log("Connected to RabbitMQ broker " + Settings.HostName, ErrorLevel.Info);
                                _failureLogged = false;
                            }
                        }
                        SendBuffered();
                    }
                    catch (Exception ex)
                    {
                        // Logged once per outage; the messages stay in the buffer.
                        if (!_failureLogged)
                        {
                            _errorLogger.Log("RabbitMQ broker " + Settings.HostName + " not available, " + Count + " messages kept", ex, ErrorLevel.Warning);
                            _failureLogged = true;
                        }
                        CloseConnection();
                        wait = Settings.ReconnectTimeout;
                    }
                }
            }
        }

        private void SendBuffered()
        {
            var timeout = TimeSpan.FromMilliseconds(Settings.ReconnectTimeout);
            BufferedMessage message;
            while (!_stop.WaitOne(0) && (message = _buffer.Peek()) != null)
            {
                _channel.BasicPublish(Exchange, message.RoutingKey, null, Encoding.UTF8.GetBytes(message.Message));
                _channel.WaitForConfirmsOrDie(timeout);
                _buffer.Remove(message);
            }
        }

        public void Dispose()
        {
            _stop.Set();
            _sender.Join();
            lock (_connectionLock)
            {
                CloseConnection();
            }
        }
    }
}
