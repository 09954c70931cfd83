using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;
using Fenvovan.LORRERIX.Installers.FenvovanCustomActions.NTP;
using Fenvovan.LORRERIX.Installers.Common.Win32Time;
using PRISABEX.DesignControls.Controls;

namespace Fenvovan.LORRERIX.HmiIntegration {
    /// <summary>
    /// Drives the view model from the data-collector service: polls its GetStatus over HTTP on localhost, and sends
    /// the user's changes as the service's control requests. Requests run off the UI thread; the view model is only
    /// changed on the UI thread, through the view.
    /// </summary>
    public class Presenter {
        /// <summary>
        /// The service listens on 8765, or on 8766 when it runs in MIC mode; the presenter tries both.
        /// </summary>
        public static readonly int[] ServicePorts = { 8765, 8766 };
        public const int PollIntervalMs = 2000;
        public const int NtpIntervalMs = 60000;
        public const int HostTestDelayMs = 1000;

        readonly object _requestLock = new object();
        Timer _pollTimer;
        Timer _hostTestTimer;
        int _port = ServicePorts[0];
        string _serviceHost;
        bool _applyingStatus;
        DateTime _lastNtpCheck = DateTime.MinValue;

        public ViewModel ViewModel { get; set; }

        public IView View { get; set; }

        public void OnLoad() {
            ViewModel.RestartService = () => Send("Restart");
            ViewModel.ClearData = () => Send("ClearData");
            ViewModel.OpenCpl = () => Process.Start("control.exe", "timedate.cpl");
            ViewModel.PropertyChanged += OnViewModelChanged;
            _hostTestTimer = new Timer(state => TestTypedHost());
            // Started once assigned: each poll schedules the next through this field.
            _pollTimer = new Timer(state => Poll());
            _pollTimer.Change(0, Timeout.Infinite);
        }

        public void OnUnload() {
            ViewModel.PropertyChanged -= OnViewModelChanged;
            _pollTimer?.Dispose();
            _pollTimer = null;
            _hostTestTimer?.Dispose();
            _hostTestTimer = null;
        }

        /// <summary>
        /// The user's changes: a typed host is tested once typing pauses; the switches change the message client.
        /// Changes the presenter makes itself from a status are not sent back.
        /// </summary>
        void OnViewModelChanged(object sender, PropertyChangedEventArgs e) {
            if (_applyingStatus) {
                return;
            }
            var host = ViewModel.MxsServer;
            switch (e.PropertyName) {
                case nameof(ViewModel.MxsServer):
                    _hostTestTimer?.Change(HostTestDelayMs, Timeout.Infinite);
                    break;
                case nameof(ViewModel.DataCollectionEnabled):
                    var collect = ViewModel.DataCollectionEnabled;
                    Send(collect ? "ChangeMessageClient" : "DisableMessageClient", collect ? Parameters(host, true, false) : "");
                    break;
                case nameof(ViewModel.EnableDataCollectionAfterRestart):
                    // The service keeps "after restart" only together with a client it switches to; switching it
                    // off disables collection now as well.
                    var afterRestart = ViewModel.EnableDataCollectionAfterRestart;
                    Send(afterRestart ? "ChangeMessageClient" : "DisableMessageClient", afterRestart ? Parameters(host, true, true) : "");
                    break;
            }
        }

        /// <summary>
        /// Tests the typed host; when it answers and data is being collected, the service switches to it.
        /// </summary>
        void TestTypedHost() {
            var host = ViewModel.MxsServer;
            if (string.IsNullOrWhiteSpace(host) || host == _serviceHost) {
                return;
            }
            var result = Request("TryMessageClient", Parameters(host));
            if (result == null) {
                return;
            }
            var connected = (bool)Json(result)["Connected"];
            View.ExecuteOnUIThread(() => ViewModel.MxsInfo = connected ? "MXS " + host + " is reachable" : "MXS " + host + " can not be reached");
            if (connected && ViewModel.DataCollectionEnabled) {
                Send("ChangeMessageClient", Parameters(host, false, ViewModel.EnableDataCollectionAfterRestart));
            }
        }

        /// <summary>
        /// Sends a request off the UI thread and shows the new state when it is done.
        /// </summary>
        void Send(string endpoint, string body = "") {
            ViewModel.UIEnabled = false;
            ThreadPool.QueueUserWorkItem(state => {
                Request(endpoint, body);
                Poll();
            });
        }

        void Poll() {
            try {
                var answer = Request("GetStatus", "");
                var status = answer == null ? null : Json(answer);
                if (DateTime.UtcNow - _lastNtpCheck > TimeSpan.FromMilliseconds(NtpIntervalMs)) {
                    _lastNtpCheck = DateTime.UtcNow;
                    var ntp = ReadNtp(status == null ? null : (string)((Dictionary<string, object>)status["Mxs"])["Hostname"]);
                    View.ExecuteOnUIThread(() => {
                        ViewModel.NtpServer = ntp.Item1;
                        ViewModel.NtpInfo = ntp.Item2;
                    });
                }
                View.ExecuteOnUIThread(() => ShowStatus(status));
            } finally {
                _pollTimer?.Change(PollIntervalMs, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Puts a GetStatus answer (null when the service does not answer) into the view model.
        /// </summary>
        void ShowStatus(Dictionary<string, object> status) {
            _applyingStatus = true;
            try {
                ViewModel.SettingsVisible = status != null;
                ViewModel.UIEnabled = status != null;
                if (status == null) {
                    ViewModel.State = ControllerStateMachine.Disconnected;
                    ViewModel.ButtonMode = DesignButtonMode.Default;
                    return;
                }
                var mxs = (Dictionary<string, object>)status["Mxs"];
                var active = (bool)mxs["Active"];
                var enabled = (bool)mxs["Enabled"];
                var connected = (bool)mxs["Connected"];
                var hostname = (string)mxs["Hostname"];
                var restartNeeded = (bool)status["AdsReloadNeeded"] || (bool)status["HmiRestartNeeded"];
                // Only a host the service changed to replaces what the user may be typing.
                if (hostname != _serviceHost && !string.IsNullOrEmpty(hostname)) {
                    _serviceHost = hostname;
                    ViewModel.MxsServer = hostname;
                }
                ViewModel.DataCollectionEnabled = active;
                ViewModel.EnableDataCollectionAfterRestart = enabled;
                ViewModel.ButtonMode = DesignButtonMode.StateColored;
                ViewModel.UnprocessedMessages = Convert.ToString(mxs["Count"]);
                // While the user has another host typed in, its test result stays.
                if (ViewModel.MxsServer == hostname || !active) {
                    ViewModel.MxsInfo = !active ? "Data collection is off"
                        : (connected ? "Connected to MXS " + hostname : "MXS " + hostname + " is not connected")
                          + (restartNeeded ? ", service restart required" : "");
                }
                if (!active) {
                    ViewModel.State = ControllerStateMachine.Disabled;
                } else if (!connected || restartNeeded || !(bool)status["AdsActive"]) {
                    ViewModel.State = ControllerStateMachine.EnabledWithWarnings;
                } else if (!enabled) {
                    ViewModel.State = ControllerStateMachine.Settings;
                } else {
                    ViewModel.State = ControllerStateMachine.Enabled;
                }
            } finally {
                _applyingStatus = false;
            }
        }

        /// <summary>
        /// The time service's server from its settings, and how it compares with the MXS host.
        /// </summary>
        static Tuple<string, string> ReadNtp(string mxsHost) {
            try {
                var w32Time = W32Time.FromRegistry();
                var check = new NtpSettingsTester().ValidateNtp(w32Time, mxsHost ?? "");
                return Tuple.Create(w32Time.Parameters.NtpServerUrl, check.ShortMessage);
            } catch (Exception ex) {
                return Tuple.Create("", "NTP settings can not be read: " + ex.Message);
            }
        }

        /// <summary>
        /// One control request to the service; the port that answered is tried first next time. Null when the
        /// service does not answer on any port.
        /// </summary>
        string Request(string endpoint, string body) {
            lock (_requestLock) {
                foreach (var port in new[] { _port }.Concat(ServicePorts.Where(p => p != _port))) {
                    try {
                        using (var client = new WebClient()) {
                            client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                            var answer = client.UploadString("http://localhost:" + port + "/" + endpoint, body);
                            _port = port;
                            return answer;
                        }
                    } catch (WebException ex) when (ex.Response == null) {
                        // Nothing listens there; try the other port.
                    } catch (WebException) {
                        // The service answered with an error: it is there, the request failed.
                        _port = port;
                        return null;
                    }
                }
                return null;
            }
        }

        static string Parameters(params object[] values) {
            return string.Join("&", values.Select((v, i) => "p" + i + "=" + HttpUtility.UrlEncode(Convert.ToString(v))));
        }

        static Dictionary<string, object> Json(string text) {
            return new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(text);
        }
    }
}
