/*
 * Runs a Windows service that builds a data-collection pipeline on start and takes it apart on
 * stop or restart. SafeInit creates a file logger and points the working directory at the
 * executable's folder so that relative config paths resolve. It then calls Init, which builds, in
 * order, the loggers, helper services, alarms, idle reason lookup, event client, PLC connectors,
 * the read loop and the status and HMI components. The long-lived components are kept in fields,
 * and ReleaseAllResources stops or disposes those fields in a fixed order. Restart chains release
 * and init; OnStop only releases.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Collections.Generic;
using System.ComponentModel;

using Fenvovan.LORRERIX.DataAcquiring;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector;
using Fenvovan.LORRERIX.DataAcquiring.Events;
using Fenvovan.LORRERIX.DataAcquiring.Snapshot;
using Fenvovan.LORRERIX.DataAcquiring.FileWatchers;        // UpdatableLookup
using Fenvovan.LORRERIX.DataAcquiring.Config;              // ProgramSettings
using Fenvovan.LORRERIX.DataAcquiring.Status;              // IRpcController
using Fenvovan.LORRERIX.DataAcquiring.Status.Http;         // ServerHttpController
using Fenvovan.LORRERIX.DataAcquiring.Monitoring;          // IAlarm
using Fenvovan.LORRERIX.WelraTo.Events;
using Fenvovan.LORRERIX.WelraTo.Events.Parser; // IMetaParser


namespace Fenvovan.LORRERIX.WelraTo
{
    /// <summary>
    /// Init hands this instance to the status endpoint as its ServiceControl, which gives the
    /// endpoint a reference that exposes Restart.
    /// </summary>
    public class WelraTo : ServiceBase, IServiceControl
    {
        private IAdsConnector _adsConnector;
        private IHelperServices _helperServices;
        private IEventClient _eventClient;
        /// <summary>
        /// Maps an int key to an int/string pair; Init fills it with an IdleReasonFileWatcher over
        /// GlobalReporterIdleReasons.xml.
        /// </summary>
        private IUpdatableLookup<int, KeyValuePair<int, string>> _idleReasonLookup;
        /// <summary>
        /// Stays null until Init reaches the ServiceErrorLogger step; SafeInit checks it to decide
        /// whether a failed init left anything to release.
        /// </summary>
        private IErrorLogger _errorLogger;
        private IRpcController _rpcController;
        private ServiceStatusEndpoint _statusEndpoint;
        private PeriodicStatus _periodicStatus;
        private IContainer components;

        #region Service events
        public WelraTo()
        {
            // DO NOT put anything else here.
            InitializeComponent();
        }

        /// <summary>
        /// The start arguments are ignored; an exception from SafeInit is logged to the file and
        /// then leaves OnStart.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            SafeInit();
        }

        /// <summary>
        /// Resources are released before the base class handles the stop.
        /// </summary>
        protected override void OnStop()
        {
            _errorLogger.Log("OnStop", ErrorLevel.Message);
            ReleaseAllResources();
            base.OnStop();
        }

        /// <summary>
        /// Only logs; it is delivered because InitializeComponent sets CanShutdown.
        /// </summary>
        protected override void OnShutdown()
        {
            _errorLogger.Log("OnShutdown", ErrorLevel.Message);
            base.OnShutdown();
        }

        // Works only on VISTA, 7, 2008
        protected override void OnSessionChange(SessionChangeDescription changeDescription)
        {
            _errorLogger.Log(
                String.Format("{0}: [{1}]", "OnShutdown", changeDescription.Reason),
                ErrorLevel.Message);
            base.OnSessionChange(changeDescription);
        }
        #endregion

        /// <summary>
        /// The status refresher and the PLC read loop are stopped before the event client, helper
        /// services and HMI controller they were built with. Each field is nulled after its step,
        /// so a second call finds nothing and every ?. call becomes a no-op.
        /// </summary>
        private void ReleaseAllResources()
        {
            // Each step runs through Release, so a step that fails or has nothing to release (a
            // failed Init) skips none of the later ones.
            try
            {
                _errorLogger.Log("Releasing Status service.", ErrorLevel.Message);
                Release(() => _periodicStatus?.Dispose());
                _periodicStatus = null;

                _errorLogger.Log("Closing connection to ADS service.", ErrorLevel.Message);
                Release(() => _adsConnector?.Stop());
                _adsConnector = null;

                _errorLogger.Log("Releasing idle reason updating service.", ErrorLevel.Message);
                Release(() => _idleReasonLookup?.Dispose());
                _idleReasonLookup = null;

                _errorLogger.Log("Closing connection to EventDb.sdf.", ErrorLevel.Message);
                Release(() => _eventClient?.Dispose());
                _eventClient = null;

                _errorLogger.Log("Closing connection to RabbitMq.", ErrorLevel.Message);
                Release(() => _helperServices?.Dispose());
                _helperServices = null;

                _errorLogger.Log("Closing connection with HMI integration.", ErrorLevel.Message);
                Release(() => _rpcController?.Dispose());
                _rpcController = null;
            }
            catch (Exception ex)
            {
                // Release swallows failures of each step, so this is reached only if a log call
                // itself throws.
                _errorLogger.Log(ex.ToString(), ErrorLevel.Error);
            }
        }

        /// <summary>
        /// Runs one teardown action, logs any exception with its full text at Error level and does
        /// not rethrow.
        /// </summary>
        private void Release(Action release)
        {
            try
            {
                release();
            }
            catch (Exception ex)
            {
                _errorLogger.Log(ex.ToString(), ErrorLevel.Error);
            }
        }

        /// <summary>
        /// This method is called from monitoring program to restart the service.
        /// </summary>
        public void Restart()
        {
            // If SafeInit throws here, it has already released what it built, and the exception
            // reaches the caller.
            ReleaseAllResources();
            SafeInit();
        }

        // This method can throw.
        public void SafeInit()
        {
            // A new file logger is made on every call, so it is available even before Init builds
            // any other logger.
            IErrorLogger fileLogger = new FileLogger(@"C:\lorrerix.log", 1024 * 1024);
            try
            {
                // A service process does not start in its own folder, and Init reads ./Config
                // files by relative path.
                Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
                Init(fileLogger);
            }
            catch (Exception ex)
            {
                // Logged through the file logger directly, since the composed loggers may not
                // exist yet.
                fileLogger.Log(ex.ToString(), ErrorLevel.CriticalError);
                // What Init built before it failed is released; without the logger it built nothing.
                if (_errorLogger != null)
                {
                    ReleaseAllResources();
                }
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// The step order matters: the service logger needs helper services, and the alarms,
        /// lookup, event client and connectors all take that logger.
        /// </summary>
        public void Init(IErrorLogger fileLogger)
        {
            ProcDataDescriptor procInfo = new ProcDataDescriptor(".sHmi2Com.sProcData", ".sHmi2Com.sMacSetup.asDrillMode");

            fileLogger.Log("Loading LORRERIX configuration.", ErrorLevel.Message);
            // This relative path resolves against the current directory, which SafeInit sets
            // before calling Init.
            ProgramSettings programSettings = ProgramSettings.Deserialize(@"./Config/ProgramSettings.xml");


            const string relativePathToRabbitSettings = "./Config/RabbitSettings.xml";
            const string processNamesXmlFileLocation = @"C:\Fenvovan\Hmi\Web\cfg\ProcessNames.xml";

            fileLogger.Log("Creating simple loggers", ErrorLevel.Message);
            IErrorLogger eventLogger = new EventLogger(EventLog, ErrorLevel.Error);
            // Used by HelperServices, which is created before the service logger that needs it.
            IErrorLogger errorLogger = new ComposedErrorLogger(new IErrorLogger[] { fileLogger, eventLogger });
           
            fileLogger.Log("Creating helper services", ErrorLevel.Message);

            _helperServices = new HelperServices(relativePathToRabbitSettings, errorLogger);

            fileLogger.Log("Creating complex logger - for sending LORRERIX errors to edge device.", ErrorLevel.Message);
            // From here on, later components log through this logger. Because the field is now
            // set, any later failure makes SafeInit release what was built.
            _errorLogger = new ServiceErrorLogger(errorLogger, _helperServices);

            fileLogger.Log("Creating deprecated MetaParser.", ErrorLevel.Message);
            IMetaParser metaParser = new MetaParser();

            fileLogger.Log("Creating alarm checkers.", ErrorLevel.Message);
            IRemoteAlarm hmiConnectedAlarm = new HmiAlarm();
            // The HMI alarm is appended to the configured alarms. The same instance is later
            // passed to the status endpoint, so the connectors and the endpoint share it.
            IAlarm[] alarms = AlarmFactory.GetAlarms(_errorLogger, programSettings.Alarms);
            List<IAlarm> alarmList = alarms.ToList();
            alarmList.Add(hmiConnectedAlarm);
            alarms = alarmList.ToArray();

            fileLogger.Log("Creating lookup for idle reasons.", ErrorLevel.Message);
            IUpdatableLookup<int, KeyValuePair<int, string>> idleReasonLookup = new IdleReasonFileWatcher(_errorLogger, @"C:\Fenvovan\Hmi\Web\cfg\", "GlobalReporterIdleReasons.xml");
            // Each component goes into its field once built, so a failing later step can release it.
            _idleReasonLookup = idleReasonLookup;

            fileLogger.Log("Creating event client.", ErrorLevel.Message);
            IEventClient eventClient = null;
            try
            {
                eventClient = new EventClient(_helperServices, idleReasonLookup, metaParser, _errorLogger, false, null);
                // EventClient logs its own failures and stays disabled instead of throwing.
                if (!eventClient.Enabled)
                {
                    eventClient.Dispose();
                    // The thrown exception is caught just below, so a disabled client takes the
                    // same fallback path as a constructor failure.
                    throw new Exception("Events db is not enabled.");
                }
            }
            catch (Exception ex)
            {
                const string message = "EventDB can not be used. All functionalities reletad to it will be missing. Exact reason:";
                _errorLogger.Log(string.Format("{0}\n{1}", message, ex), ErrorLevel.Warning);
                // Fallback when the EventDb client cannot be used; the idle reason lookup
                // is still created and stored for release.
                eventClient = new EventClientAsFileWatcher(_helperServices, _errorLogger, @"C:\Fenvovan\Target", "target.txt");
            }
            // Set after either path, so release disposes whichever client was kept.
            _eventClient = eventClient;

            fileLogger.Log("Creating PLC objects.", ErrorLevel.Message);
            List<Settings> specificSettings = Settings.FromResources();

            fileLogger.Log("Creating PLC objects 1.", ErrorLevel.Message);
            var processNames = ProcessNames.ProcessNamesAsDict(processNamesXmlFileLocation);

            fileLogger.Log("Creating PLC objects 2.", ErrorLevel.Message);
            // Make connection to PLC
            var connectors = FenvovanConnectorHelper.GetBestConnectorPair(
                programSettings, specificSettings, procInfo, alarms,
                _errorLogger, processNames);

            fileLogger.Log("Creating PLC objects 3.", ErrorLevel.Message);
            // Item1 to Item3 are the ADS connector, the Fenvovan connector and the machine
            // assembly info getter, in that order.
            IAdsConnector adsConnector = connectors.Item1;
            fileLogger.Log("Creating PLC objects 4.", ErrorLevel.Message);
            IFenvovanConnector fenvovanConnector = connectors.Item2;
            fileLogger.Log("Creating PLC objects 5.", ErrorLevel.Message);
            var machineAssemblyInfoGetter = connectors.Item3;

            fileLogger.Log("Creating callback on read.", ErrorLevel.Message);
            // Perform update at given intervals
            ISnapshotFileDb snapshotFileDb = new DummySnapshotFileDb();


            
            // The fifth argument is milliseconds, so a SplitDuration of 5000 gives a 5-second
            // TimeSpan.
            TimeSpan splitDuration = new TimeSpan(0, 0, 0, 0, programSettings.SplitDuration);

            // Snapshot storage is a DummySnapshotFileDb, whose production file db is passed in
            // together with both connectors, helper services and the split duration.
            DefaultCallback callbackPerform = new DefaultCallback(snapshotFileDb.GetFileDb(SnapshotTestCase.ProductionFiles, false), adsConnector, fenvovanConnector,
                machineAssemblyInfoGetter, _helperServices, _errorLogger, splitDuration, null);

            fileLogger.Log("Stating background thread for reading data", ErrorLevel.Message);
            // The read loop starts here, before the field below is assigned and before the
            // status components exist.
            adsConnector.EvaluateInLoop(programSettings.StepTime, programSettings.StepTimeAdsError, callbackPerform.LoopCallback);

            // The field is set before the monitoring components are built, so a failure in them
            // still lets release stop the loop.
            _adsConnector = adsConnector;

            fileLogger.Log("Creating LORRERIX monitoring components.", ErrorLevel.Message);

            // periodic sending status to hmi
            MessageClientHelper messageClientHelper = new MessageClientHelper(fenvovanConnector);

            // Passed empty; nothing is added to it here.
            Dictionary<string, object> AdditionalInfo = new Dictionary<string, object>();
            _statusEndpoint = new ServiceStatusEndpoint(_errorLogger, callbackPerform, _adsConnector, fenvovanConnector, eventClient,
                _helperServices, hmiConnectedAlarm, AdditionalInfo, callbackPerform.MachineAssemblyInfoJson);
            // Lets the status endpoint reach this service through IServiceControl.
            _statusEndpoint.ServiceControl = this;

            fileLogger.Log("Creating service for communication with HMI and Diagnostics tool.", ErrorLevel.Message);

            // For example, with no MicSettings in RabbitSettings the controller listens on 8765,
            // and otherwise on 8766.
            int port = (_helperServices.RabbitSettings.MicSettings == null) ? 8765 : 8766;
            _rpcController = new ServerHttpController(_statusEndpoint, _errorLogger, port);

            fileLogger.Log("Starting to refresh status sent to HMI.", ErrorLevel.Message);
            // Created last among the components because it needs the finished status endpoint.
            _periodicStatus = new PeriodicStatus(programSettings, _statusEndpoint);

            fileLogger.Log("Outputing versions of LORRERIX components.", ErrorLevel.Message);

            LogVersions(_errorLogger, _statusEndpoint);

            fileLogger.Log("Initialization done", ErrorLevel.Message);
        }

        /// <summary>
        /// Reads the executing assembly's version and the machine capability version parts, joined
        /// with dots, so parts 1, 2, 3 log as "1.2.3".
        /// </summary>
        public void LogVersions(IErrorLogger logger, ServiceStatusEndpoint statusEndpoint)
        {
            logger.Log("Before logging versions.", ErrorLevel.Message);

            try
            {
                var assemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                var version = _statusEndpoint.MachineCapabilities.Version;
                string capabilities = string.Join(".", version);

                logger.Log(string.Format("AssemblyVersion: [{0}]. Capabilities: [{1}]", assemblyVersion, capabilities), ErrorLevel.Message);
            }
            catch (Exception)
            {
                // Any failure is logged and swallowed, so Init never fails at this step.
                logger.Log("Cannot read assembly version.", ErrorLevel.Error);
            }

            logger.Log("After logging versions.", ErrorLevel.Message);
        }

        /// <summary>
        /// Disposes the component container only on an explicit Dispose, not during finalization,
        /// then defers to ServiceBase.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the name the service registers under and enables the OnShutdown notification.
        /// </summary>
        private void InitializeComponent()
        {
            CanShutdown = true;
            ServiceName = "Fenvovan Machine-Insight GCDataCollector";
        }

        #region ExtraDisposing
        /// <summary>
        /// An IEventClient with fixed answers: always enabled, no HMI restart, version 0.0.0, idle
        /// reasons version -1, and a Dispose that does nothing.
        /// </summary>
        public class DummyEventClient : IEventClient
        {
            public EventClientSource Source
            {
                get { return EventClientSource.DataCollectorJobs; }
            }

            public bool Enabled { get { return true; } }

            public bool HMIRestartNeeded { get { return false; } }

            public short[] Version
            {
                get { return new short[] { 0, 0, 0 }; }
            }

            public int IdleReasonsVersion
            {
                get { return -1; }
            }

            public void Dispose() { }
        }
        #endregion ExtraDisposing
    }
}
