/*
 * Owns the current message client and the RabbitMQ settings it was built from, and lets callers
 * switch to another host, turn sending off, or clear buffered data at run time. The constructor
 * chooses among three kinds of client from the settings: a dummy client when sending is disabled,
 * a plain RabbitClient, or a dispatcher that also reports metrics over HTTP. Every switch installs
 * a dummy client before disposing the old one and building the new one. Settings are written back
 * to disk only when they were first loaded from a file.
 */
using Fenvovan.LORRERIX.Rabbit;
using Fenvovan.LORRERIX.DataAcquiring;
using Fenvovan.LORRERIX.DataAcquiring.Status;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Fenvovan.LORRERIX.Mic.Services;
using Fenvovan.LORRERIX.Mic;
using Fenvovan.LORRERIX.Rabbit.SendBuffer;

namespace Fenvovan.LORRERIX.WelraTo {
	public class HelperServices : IHelperServices, IMessageService, IDisposable {
		public readonly string RabbitSettingsFileName;
		public RabbitSettings RabbitSettings { get; private set; }
		public IMachineInfo MachineInfo { get; }
		public IErrorLogger LocalErrorLoger { get; }
		public IMessageClient MessageClient { get; private set; }

		/// <summary>
		/// Only this constructor sets RabbitSettingsFileName. When settings come from memory it
		/// stays null, which blocks permanent changes and skips saving in DisableMessageClient.
		/// </summary>
		public HelperServices(string rabbitSettingsFileName, IErrorLogger localErrorLogger) 
			: this(RabbitSettings.Deserialize(rabbitSettingsFileName), localErrorLogger) {
			RabbitSettingsFileName = rabbitSettingsFileName;
		}

		//create MessageClient that is able to both publish metrics to cloud and Spark message to IPC
		public static IMessageClient MicToCloudDispacther(RabbitSettings rabbitSettings, IErrorLogger localErrorLogger) {
			// The RabbitClient is built first because the HTTP client and the metrics reporter
			// take their certificate, Cn and MachineId from it.
			var micLogger = MicErrorLogger.FromErrorLogger(localErrorLogger);
			var sendStreamService = new RabbitClient(rabbitSettings, null, localErrorLogger);

			var metricsReporterService = new MetricsReporter(
				new Mic.Services.HttpClient(micLogger, sendStreamService.Certificate, rabbitSettings.HostName, @"support/api/v1/input"),
				micLogger, sendStreamService.Cn, sendStreamService.MachineId);

			// The Cn is passed as Base64 of its UTF-8 bytes. UtilPeriod is read as a number of
			// seconds.
			return new MicToCloudDispacther(sendStreamService, metricsReporterService, Convert.ToBase64String(Encoding.UTF8.GetBytes(sendStreamService.Cn)), 
				new TimeSpan(0, 0, rabbitSettings.MicSettings.UtilPeriod));
		}

		public HelperServices(RabbitSettings rabbitSettings, IErrorLogger localErrorLogger) {
			RabbitSettings = rabbitSettings;
			LocalErrorLoger = localErrorLogger;

			if (!RabbitSettings.Enabled) {
				MessageClient = new DummyMessageClient(RabbitSettings.HostName);
			} else if (RabbitSettings.MicSettings == null) {
				MessageClient = new RabbitClient(RabbitSettings, null, localErrorLogger);
			} else {

				// A dispatcher failure is logged and not rethrown, so construction still
				// completes, with a placeholder that sends nothing.
				try {
					MessageClient = MicToCloudDispacther(rabbitSettings, localErrorLogger);
				} catch (Exception ex) {
					localErrorLogger.Log("Cannot load MicToCloudDispacther.", ex);
					MessageClient = new DummyMessageClient(RabbitSettings.HostName);
				}
			}
		}

		/// <summary>
		/// Copies credentials, timeouts, virtual host, buffer mode, the certificate and MicSettings,
		/// so the mode stays as it is. Enabled mirrors permanent, so temporary settings are marked
		/// disabled.
		/// </summary>
		public RabbitSettings GetRabbitSettings(string hostName, bool permanent) {
			return new RabbitSettings() {
				HostName = hostName,
				Password = RabbitSettings.Password,
				UserName = RabbitSettings.UserName,

				ReconnectTimeout = RabbitSettings.ReconnectTimeout,
				TimeBetweenSends = RabbitSettings.TimeBetweenSends,

				VirtualHost = RabbitSettings.VirtualHost,

				FileOnlyBuffer = RabbitSettings.FileOnlyBuffer,
				CertificateFile = RabbitSettings.CertificateFile,
				MicSettings = RabbitSettings.MicSettings,
				Enabled = permanent,
			};
		}

		// test connection to server and if it's ok replace current IMessageClient
		public MxsStatus ExchangeMessageClient(string hostName, bool force, bool permanent) {
			if (permanent && RabbitSettingsFileName == null) {
				throw new Exception("Changes can not be persisted, because RabbitSetting were read from memory!");
			}
			var status = TestMessageClientConectivity(hostName);
			// When the test fails and force is false, the current client and settings stay as they
			// were.
			if (!force && !status.Connected) {
			  return status;
			}

			var oldMessageClient = MessageClient;
			// The placeholder is installed before the old client is disposed, so code reading
			// MessageClient never gets a disposed client. A failure while building the new client
			// below propagates and leaves the placeholder in place.
			MessageClient = new DummyMessageClient(RabbitSettings.HostName);
			oldMessageClient.Dispose();

			RabbitSettings = GetRabbitSettings(hostName, permanent);
			if (permanent) {
				RabbitSettings.Serialize(RabbitSettingsFileName);
			}

			MessageClient = RabbitSettings.MicSettings == null ? new RabbitClient(RabbitSettings, null, LocalErrorLoger) : MicToCloudDispacther(RabbitSettings, LocalErrorLoger);
			return status;
		}

		public MxsStatus TestMessageClientConectivity(string hostName) {
			// IsEmpty is read from the current client before the test, because the test client
			// does not touch it.
			var wasEmpty = MessageClient.IsEmpty;
			var rabbitSettings = GetRabbitSettings(hostName, false);
			// Uses a throwaway client with a zero-size memory buffer, which the using block always
			// disposes. The two returned statuses differ only in the third argument: true when
			// Init returned, false when it threw.
			using (var messageClient = new RabbitClient(rabbitSettings, new MemorySendBuffer(0), LocalErrorLoger)) {
				try {
					messageClient.Init();
					return new MxsStatus(rabbitSettings.Enabled, true, true, wasEmpty, hostName, messageClient.Count);
				} catch (Exception ex) {
					LocalErrorLoger.Log(ex.ToString());
					return new MxsStatus(rabbitSettings.Enabled, true, false, wasEmpty, hostName, messageClient.Count);
				}
			}
		}

		/// <summary>
		/// Uses the same placeholder-first swap, but the dummy client stays. The settings keep the
		/// host and have Enabled set to false.
		/// </summary>
		public MxsStatus DisableMessageClient() {
			var oldMessageClient = MessageClient;
			MessageClient = new DummyMessageClient(RabbitSettings.HostName);
			oldMessageClient.Dispose();

			RabbitSettings = GetRabbitSettings(RabbitSettings.HostName, false);
			if (RabbitSettingsFileName != null) {
				RabbitSettings.Serialize(RabbitSettingsFileName);
			}

			return new MxsStatus(RabbitSettings.Enabled, false, false, true, "", MessageClient.Count);
		}

		public void ClearData() {
			MessageClient.Clear();
		}

		public void Dispose() {
			MessageClient.Dispose();
		}
	}
}
