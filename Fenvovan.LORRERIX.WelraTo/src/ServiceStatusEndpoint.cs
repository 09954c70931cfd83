/*
 * Serves service status and control requests. It assembles status from the ADS connector, the
 * event client and the current message client. It also stores property values, restarts the
 * service, and exchanges or tests message clients through the helper services. OnEvent sends
 * monitoring messages through whichever message client is current, and the constructor sends a
 * ServiceRestart one at the end. A reload request from the ADS connector becomes a single
 * RestartNeeded report, latched by _adsRestartNeeded.
 */
namespace Fenvovan.LORRERIX.WelraTo
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    using Fenvovan.LORRERIX.DataAcquiring;
    using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
    using Fenvovan.LORRERIX.DataAcquiring.Events;
    using Fenvovan.LORRERIX.DataAcquiring.Json;
    using Fenvovan.LORRERIX.DataAcquiring.Monitoring;
    using Fenvovan.LORRERIX.DataAcquiring.Status;

    public class ServiceStatusEndpoint : IStatusEndpoint
    {
        public readonly IErrorLogger ErrorLogger;
        public readonly ICallback Callback;
        public readonly IAdsConnector AdsConnector;
        public readonly IVersion MachineCapabilities;
        public readonly IEventClient EventClient;
        public readonly IHelperServices HelperService;
        public readonly IRemoteAlarm RemoteAlarm;
        public readonly IDictionary<string, object> Properties;
        public readonly IMachineMonitoringStatus MachineMonitoringStatus;
        public readonly JsonPart MachineAssemblyInfoJson;

        /// <summary>
        /// Set by OnEvent on the first upgraded Periodic report; nothing in this class clears it.
        /// </summary>
        private bool _adsRestartNeeded;

        /// <summary>
        /// Per-endpoint record of values set through SetPropertyValue, kept alongside the shared
        /// Properties dictionary.
        /// </summary>
        public readonly Dictionary<string, string> PermanentValues = new Dictionary<string, string>();

        /// <summary>
        /// The service that Restart restarts.
        /// </summary>
        public IServiceControl ServiceControl { get; set; }

        public ServiceStatusEndpoint(
            IErrorLogger errorLogger,
            ICallback callback,
            IAdsConnector adsConnector,
            IVersion machineCapabilities,
            IEventClient eventClient,
            IHelperServices helperService,
            IRemoteAlarm remoteAlarm,
            IDictionary<string, object> properties,
            JsonPart machineAssemblyInfoJson)
        {
            this.ErrorLogger = errorLogger;
            this.Callback = callback;
            this.AdsConnector = adsConnector;
            this.MachineCapabilities = machineCapabilities;
            this.EventClient = eventClient;
            this.HelperService = helperService;
            this.RemoteAlarm = remoteAlarm;
            this.Properties = properties;
            this.MachineMonitoringStatus = new MachineMonitoringStatus(this, errorLogger);
            this.MachineAssemblyInfoJson = machineAssemblyInfoJson;
            // OnEvent reads MachineMonitoringStatus and MachineAssemblyInfoJson, so this call must
            // come after both are assigned.
            this.OnEvent(MonitoringMessageType.ServiceRestart);
        }

        public Status GetStatus()
        {
            // The message client is read once, so every MXS field comes from the same client even
            // if it is exchanged meanwhile.
            IMessageClient rabbitClient = HelperService.MessageClient;

            return new Status(
                this.AdsConnector.Active,
                this.AdsConnector.ReloadNeeded,
                this.EventClient.Enabled,
                this.EventClient.HMIRestartNeeded,
                this.EventClient.Source,
                this.EventClient.IdleReasonsVersion,
                new MxsStatus(
                    this.HelperService.RabbitSettings.Enabled,
                    !rabbitClient.IsFake,
                    rabbitClient.IsConnected,
                    rabbitClient.IsEmpty,
                    rabbitClient.Hostname,
                    rabbitClient.Count),
                this.Properties);
        }

        public void SetAlarm(IAlarm alarm)
        {
            // With no remote alarm configured, nothing happens.
            this.RemoteAlarm?.Set();
        }

        public void SetPropertyValue(string propertyName, string propertyValue)
        {
            // Both dictionaries are written; a repeated name overwrites the earlier value.
            PermanentValues[propertyName] = propertyValue;
            // GetStatus reports them.
            Properties[propertyName] = propertyValue;
        }

        /// <summary>
        /// ServiceControl must be assigned first; if it is null, creating the thread delegate
        /// throws on the caller's thread.
        /// </summary>
        public void Restart()
        {
            // On a thread of its own, so the request asking for it is answered before the restart
            // closes the server that serves it.
            new Thread(this.ServiceControl.Restart).Start();
        }

        public MxsStatus DisableMessageClient()
        {
            return HelperService.DisableMessageClient();
        }

        public void ClearData()
        {
            HelperService.ClearData();
        }

        /// <summary>
        /// MxsUrlChanged is reported only if the current client's host equals the requested one
        /// after the exchange. An exchange that leaves a different old host in place sends nothing,
        /// and the report goes out through the client now current.
        /// </summary>
        public MxsStatus ChangeMessageClient(string hostName, bool force, bool permanent)
        {
            var status = HelperService.ExchangeMessageClient(hostName, force, permanent);
            if (HelperService.MessageClient.Hostname == hostName)
            {
                this.OnEvent(MonitoringMessageType.MxsUrlChanged);
            }
            return status;
        }

        public MxsStatus TryMessageClient(string hostName)
        {
            return HelperService.TestMessageClientConectivity(hostName);
        }

        /// <summary>
        /// Failures while building or queueing the message are logged rather than thrown, so
        /// callers such as the constructor never see them.
        /// </summary>
        public void OnEvent(MonitoringMessageType messageType)
        {
            try
            {
                var rabbitDevice = this.HelperService.MessageClient;

                // Only periodic reports are upgraded. The first one after the ADS connector asks for
                // a reload becomes RestartNeeded; later ones stay Periodic.
                if (messageType == MonitoringMessageType.Periodic)
                {
                    if (!_adsRestartNeeded && this.AdsConnector.ReloadNeeded)
                    {
                        messageType = MonitoringMessageType.RestartNeeded;
                        _adsRestartNeeded = true;
                    }
                }

                var data = this.MachineMonitoringStatus.GetData();
                var otherFields = new JsonBuilder(
                    new Dictionary<string, object>
                        {
                            { "MessageType", messageType.ToString() },
                            { "Version", this.MachineCapabilities.Version },
                            { "MachineId", rabbitDevice.MachineId },
                            { "ComputerName", rabbitDevice.ComputerName },
                            { "Timestamp", DateTime.UtcNow },
                            { "Data", data },
                            { "MachineAssemblyInfo", this.MachineAssemblyInfoJson }
                        });

                // Queued under "ipc_monitoring" on the client read at the start of this call.
                rabbitDevice.EnqueueMessage(otherFields.ToJson(), "ipc_monitoring");
            }
            catch (Exception ex)
            {
                this.ErrorLogger.Log(ex.ToString(), ErrorLevel.critical);
            }
        }
    }
}
