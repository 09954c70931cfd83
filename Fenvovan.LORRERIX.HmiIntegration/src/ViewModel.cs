using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using PRISABEX.DesignControls.Controls;

namespace Fenvovan.LORRERIX.HmiIntegration {
    /// <summary>
    /// What the window shows and edits. Every setter raises PropertyChanged only on a real change, so the
    /// two-way bindings and the presenter do not echo each other.
    /// </summary>
    public class ViewModel : INotifyPropertyChanged {
        string _mxsServer = "";
        bool _uiEnabled;
        string _ntpServer = "";
        bool _settingsVisible;
        bool _dataCollectionEnabled;
        DesignButtonMode _buttonMode = DesignButtonMode.Default;
        bool _enableDataCollectionAfterRestart;
        string _mxsInfo = "";
        string _ntpInfo = "";
        string _unprocessedMessages = "";
        ControllerStateMachine _state = ControllerStateMachine.Disconnected;

        public event PropertyChangedEventHandler PropertyChanged;

        public string MxsServer { get { return _mxsServer; } set { Set(ref _mxsServer, value); } }

        /// <summary>
        /// True while the service answers and no request is under way.
        /// </summary>
        public bool UIEnabled { get { return _uiEnabled; } set { Set(ref _uiEnabled, value); } }

        public string NtpServer { get { return _ntpServer; } set { Set(ref _ntpServer, value); } }

        /// <summary>
        /// False hides the settings, which shows the "can not be established" notice under them.
        /// </summary>
        public bool SettingsVisible { get { return _settingsVisible; } set { Set(ref _settingsVisible, value); } }

        public bool DataCollectionEnabled { get { return _dataCollectionEnabled; } set { Set(ref _dataCollectionEnabled, value); } }

        public DesignButtonMode ButtonMode { get { return _buttonMode; } set { Set(ref _buttonMode, value); } }

        public bool EnableDataCollectionAfterRestart { get { return _enableDataCollectionAfterRestart; } set { Set(ref _enableDataCollectionAfterRestart, value); } }

        public string MxsInfo { get { return _mxsInfo; } set { Set(ref _mxsInfo, value); } }

        public string NtpInfo { get { return _ntpInfo; } set { Set(ref _ntpInfo, value); } }

        public string UnprocessedMessages { get { return _unprocessedMessages; } set { Set(ref _unprocessedMessages, value); } }

        public ControllerStateMachine State { get { return _state; } set { Set(ref _state, value); } }

        public Action RestartService { get; set; }

        public Action ClearData { get; set; }

        public Action OpenCpl { get; set; }

        void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null) {
            if (EqualityComparer<T>.Default.Equals(field, value)) {
                return;
            }
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
