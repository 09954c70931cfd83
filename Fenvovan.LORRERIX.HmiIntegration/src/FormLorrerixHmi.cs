/*
 * Implements the settings window as a WinForms view. A ViewModel is created as DataContext and
 * handed, with the form itself, to a Presenter. Controls bind to ViewModel properties through one
 * BindingSource, which is reset on every PropertyChanged. Clicks either flip ViewModel flags or
 * call delegates the ViewModel exposes. When TrayIconHost is set, a NotifyIcon with a four-item
 * menu handles showing, hiding and exit, and its icon follows the ViewModel's State. The
 * presenter's OnLoad runs from the form's OnLoad, and OnUnload runs from whichever close or exit
 * path actually ends the window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PRISABEX.DesignControls.Controls;
using Fenvovan.LORRERIX.HmiIntegration.Properties;
using System.Diagnostics;

namespace Fenvovan.LORRERIX.HmiIntegration {
    public partial class FormLorrerixHmi : Form, IView {
        /// <summary>
        /// Gets this form as View and DataContext as ViewModel, and is sent the OnLoad and OnUnload
        /// calls.
        /// </summary>
        readonly Presenter _presenter;
        /// <summary>
        /// Stays null until TrayIconHost is first set to true; TrayIconHost reports tray mode only
        /// by whether this is non-null.
        /// </summary>
        NotifyIcon _notifyIcon;
        /// <summary>
        /// Set on the first show in tray mode, so SetVisibleCore suppresses only that one show.
        /// </summary>
        bool _firstTimeVisible;
        public FormLorrerixHmi() {
            InitializeComponent();
            // Must be created before the presenter and before SetupBindingSources, because both
            // read DataContext.
            DataContext = new ViewModel();
            _presenter = new Presenter {
                ViewModel = DataContext,
                View = this
            };

            // Replaces the designer text. The label sits behind the settings table at nearly the
            // same position, so it can be seen when SettingsVisible hides the table.
            _lbDisconnected.Text = "Connection to LORRERIX service can not be established";
            SetupBindingSources();
            SetupEvents();
            this.TopMost = true;
        }

        private void SetupEvents() {
            //highlight TBs when enabled
            _btnDataCollectionToggle.Click += (sender, args) => { DataContext.DataCollectionEnabled = !DataContext.DataCollectionEnabled; };
            // Both toggles flip the ViewModel value rather than reading Checked; the Checked
            // bindings then show the new value once PropertyChanged resets the bindings.
            _btnEnableOnRestart.Click += (sender, args) => { DataContext.EnableDataCollectionAfterRestart = !DataContext.EnableDataCollectionAfterRestart; };
            _tbMxsIp.TextChanged += (sender, args) => {
                // Text reaches MxsServer only while UIEnabled is true, so text put into the box
                // while the UI is disabled, such as by a binding refresh, is not written back.
                if(!DataContext.UIEnabled) {
                    return;
                }
                DataContext.MxsServer = _tbMxsIp.Text;
            };
            // When UIEnabled switches the box on, the box takes focus for typing; when the box is
            // disabled, nothing happens.
            _tbMxsIp.EnabledChanged += (sender, args) => {
                if(!_tbMxsIp.Enabled) {
                    return;
                }

                _tbMxsIp.Focus();
                _tbMxsIp.Select();
            };
        }

        public ViewModel DataContext {
            get; set; }

        /// <summary>
        /// Setting true creates the tray icon once. After that, neither true nor false changes
        /// anything, so tray mode cannot be turned off.
        /// </summary>
        public bool TrayIconHost {
            get {
                return _notifyIcon != null;
            } set {
                if (_notifyIcon != null) {
                    return;
                }

                if (value) {
                    CreateTrayIconInternal();
                }
            } }

        private void SetupBindingSources() {
            // One BindingSource serves every control, so a single ResetBindings refreshes them all
            // whichever property changed.
            var aBs = new BindingSource {
                DataSource = DataContext
            };
            // Mono's BindingSource does not pass on the item's PropertyChanged, so the bound controls are refreshed here.
            DataContext.PropertyChanged += (sender, args) => aBs.ResetBindings(false);

            _tbMxsIp.DataBindings.Add("Text", aBs, "MxsServer");
            _tbMxsIp.DataBindings.Add("Enabled", aBs, "UIEnabled");

            _tbMxsNtpIP.DataBindings.Add("Text", aBs, "NtpServer");
            _tlpSettings.DataBindings.Add("Visible", aBs, "SettingsVisible");


            _btnDataCollectionToggle.DataBindings.Add("Checked", aBs, "DataCollectionEnabled");
            // Both toggles share the ViewModel's ButtonMode, so they always use the same button
            // mode.
            _btnDataCollectionToggle.DataBindings.Add("ButtonMode", aBs, "ButtonMode");
            _btnDataCollectionToggle.DataBindings.Add("Enabled", aBs, "UIEnabled");

            _btnEnableOnRestart.DataBindings.Add("Checked", aBs, "EnableDataCollectionAfterRestart");
            _btnEnableOnRestart.DataBindings.Add("ButtonMode", aBs, "ButtonMode");
            _btnEnableOnRestart.DataBindings.Add("Enabled", aBs, "UIEnabled");

            _lbMxsInfo.DataBindings.Add("Text", aBs, "MxsInfo");
            _lbNtpInfo.DataBindings.Add("Text", aBs, "NtpInfo");

            // RestartService, ClearData and OpenCpl are delegates invoked with ?., so a click
            // while one is unset does nothing.
            _btnRestart.Click += (sender, args) =>  DataContext.RestartService?.Invoke();
            _btnRestart.DataBindings.Add("Enabled", aBs, "UIEnabled");

            _btnOpenTimeDate.DataBindings.Add("Enabled", aBs, "UIEnabled");

            _tbUnprocessedMsg.DataBindings.Add("Text", aBs, "UnprocessedMessages");


            _btnClearData.DataBindings.Add("Enabled", aBs, "UIEnabled");

            _btnClearData.Click += (sender, args) => DataContext.ClearData?.Invoke();

            _btnOpenTimeDate.Click += (sender, args) => DataContext.OpenCpl?.Invoke();
        }

        bool IsStandalone() {
            // The form counts as standalone when no parent process is found or when the parent's
            // lower-cased name differs from the given string; OnLoad picks the window style from
            // this.
            var aParent = ParentProcessUtilities.GetParentProcess();
            if (aParent == null) {
                return true;
            }
            
            return !aParent.ProcessName.ToLowerInvariant().Equals("bin2f32.dll");
        }
        /// <summary>
        /// With a tray icon, closing only cancels here, and the presenter is unloaded only when there
        /// is no tray icon. The tray menu's Exit item, or OnFormClosing for a close the user did not
        /// ask for, does the unload instead.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e) {
            if (!TrayIconHost) {
                _presenter.OnUnload();
                base.OnClosing(e);
            }
            else {
                e.Cancel = true;
            }
        }
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // The presenter is loaded before any style change, on both the embedded and the
            // standalone path.
            _presenter.OnLoad();

            if (!IsStandalone()) {
                // Embedded: the borderless designer look stays, and the transparency colour
                // matches the designer BackColor, so the form background shows through.
                TransparencyKey = Color.FromArgb(168, 171, 166);
                return;
            }
            // Standalone: the background becomes LightGray, which differs from the Magenta key, so
            // it stays visible inside a tool-window frame.
            TransparencyKey = Color.Magenta;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            BackColor = Color.LightGray;
            _lbDisconnected.BackColor = Color.LightGray;
            //hide initially on load if tray icon host
            if (!TrayIconHost) {
                return;
            }

            // Dropping the taskbar button leaves the tray menu as the way to bring the window
            // back.
            ShowInTaskbar = false;
            Visible = false;
        }

        void CreateTrayIconInternal() {
            // The icon colour is taken from State here and refreshed by the PropertyChanged
            // handler below.
            _notifyIcon = new NotifyIcon {
                Visible = true,
                Icon = GetAppropriateIcon(),
                Text = "HMI Integration"
            };
            _notifyIcon.ContextMenu = new ContextMenu(
                new[]
                {
                    new MenuItem("Hide HMI Integration", (sender, args) =>
                    {
                        Visible = false;
                        // Hiding also sets TopMost and TopLevel again for the next show.
                        this.TopMost = true;
                        this.TopLevel = true;
                    }),
                    new MenuItem("Show HMI Integration", (sender, args) => { Visible = true; }),
                    new MenuItem("Open Diagnostic Tool", (sender, args) =>
                    {
                        var appPath = AppDomain.CurrentDomain.BaseDirectory;
                        // Matches any program in the base directory whose name contains the text,
                        // ignoring case.
                        var aDiagnostickTool = Directory.GetFiles(appPath).Where(x => x.ToLowerInvariant().Contains("MI_DiagnosticsTool.v".ToLowerInvariant()) && x.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)).ToList();
                        // When nothing matches, an error box names the folder that was searched
                        // and nothing is started.
                        if (aDiagnostickTool.Count == 0) {
                            MessageBox.Show("Diagnostics Tool has not been found at location " + appPath, "Unable to start Diagnostic Tool", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        // The window is hidden before the tool starts only when there is exactly
                        // one match.
                        if (aDiagnostickTool.Count == 1) {
                            Visible = false;
                            Process.Start(Path.GetFullPath(aDiagnostickTool[0]));
                        }
                        else {
                            // With several matches, the last name in lower-cased sorted order is
                            // started; for example, of names containing v1.9 and v2.0, v2.0 runs.
                            Process.Start(Path.GetFullPath(aDiagnostickTool.OrderBy(x => x.ToLowerInvariant()).Last()));
                        }
                    }),
                    new MenuItem("Exit HMI Integration", (sender, args) => {
                        // Disposing removes the icon from the tray, and the presenter is unloaded
                        // before the process exits with code 0, so no form close event takes part.
                        _notifyIcon?.Dispose();
                        _presenter.OnUnload();
                        Environment.Exit(0);
                    })
                });

            // Before the menu opens, only one of Hide or Show is visible, chosen by the current
            // visibility; the Diagnostic and Exit items always show.
            _notifyIcon.ContextMenu.Popup += (sender, args) => { SetTrayIconContextValue(Visible, !Visible); };

            // The icon is reassigned on every ViewModel property change, whichever property
            // changed.
            DataContext.PropertyChanged += (sender, args) => {
                if (_notifyIcon != null) {
                    _notifyIcon.Icon = GetAppropriateIcon();
                }
            };
        }

        Icon GetAppropriateIcon() {
            // Enabled gives green; EnabledWithWarnings or Settings gives orange; any other state
            // gives red.
            if (DataContext.State == ControllerStateMachine.Enabled) {
                return Properties.Resources.icon_green;
            }
            else if (DataContext.State == ControllerStateMachine.EnabledWithWarnings || DataContext.State == ControllerStateMachine.Settings) {
                return Properties.Resources.icon_orange;
            }
            else {
                return Properties.Resources.icon_red;
            }
        }

        void SetTrayIconContextValue(bool hide, bool show) {
            // The indexes follow the order the menu is built in: 0 Hide, 1 Show, 2 Diagnostic
            // Tool, 3 Exit.
            _notifyIcon.ContextMenu.MenuItems[0].Visible = hide;
            _notifyIcon.ContextMenu.MenuItems[1].Visible = show;
            _notifyIcon.ContextMenu.MenuItems[2].Visible = true;
            _notifyIcon.ContextMenu.MenuItems[3].Visible = true;
        }

        /// <summary>
        /// In tray mode the first show only loads the form: hiding it from OnLoad comes too late for the show that
        /// is under way, so it is hidden right after, until the tray menu shows it.
        /// </summary>
        protected override void SetVisibleCore(bool value) {
            base.SetVisibleCore(value);
            if (value && TrayIconHost && !_firstTimeVisible) {
                _firstTimeVisible = true;
                base.SetVisibleCore(false);
            }
        }

        /// <summary>
        /// Works together with OnClosing: under a tray icon the user's close hides the window
        /// rather than closing it, so the process keeps running. A logoff, shutdown or
        /// application exit closes it (OnClosing cancelled without knowing the reason) and
        /// unloads the presenter, as a close without a tray icon does.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e) {
            if (TrayIconHost) {
                e.Cancel = e.CloseReason == CloseReason.UserClosing;
                if (e.Cancel) {
                    Hide();
                }
                else {
                    _presenter.OnUnload();
                }
            }
            base.OnFormClosing(e);
        }

        public void ExecuteOnUIThread(Action a) {
            // From another thread, Invoke blocks the caller until the action has run on the UI
            // thread; on the UI thread the action runs directly.
            if (this.InvokeRequired) {
                this.Invoke(a);
            }
            else {
                a.Invoke();
            }
        }
    }
}
