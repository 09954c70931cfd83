/*
 * Drives the HMI presenter and view model against a real ServerHttpController on the first of
 * Presenter.ServicePorts, answered by a scripted Endpoint whose fields shape each status and whose
 * control methods log their calls. The presenter polls from OnLoad until OnUnload; tests change
 * the endpoint or the view model, then poll with ServiceRun.WaitFor until the other side shows the
 * change. The later tests build FormLorrerixHmi in tray mode and reach its private NotifyIcon and
 * the menu's protected OnPopup by reflection to check icon colours, menu items, starting programs
 * and closing. xUnit runs the tests of the "PLC" collection one after another, so no two of these
 * bind the service port at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Fenvovan.LORRERIX.DataAcquiring;
using Fenvovan.LORRERIX.DataAcquiring.Events;
using Fenvovan.LORRERIX.DataAcquiring.Monitoring;
using Fenvovan.LORRERIX.DataAcquiring.Status;
using Fenvovan.LORRERIX.DataAcquiring.Status.Http;
using Fenvovan.LORRERIX.HmiIntegration;
using Lorrerix.Tests.WelraTo;
using PRISABEX.DesignControls.Controls;
using Xunit;

namespace Lorrerix.Tests.HmiIntegration
{
    /// <summary>
    /// The HMI window's presenter and view model against the service's HTTP control server on localhost, with an
    /// endpoint that records the requests and answers like the service.
    /// </summary>
    [Collection("PLC")]
    public class PresenterTests
    {
        /// <summary>
        /// Answers like the service: GetStatus builds its MXS part from the public fields, and each
        /// control call is logged in Calls and updates those fields, so the next poll reflects it.
        /// </summary>
        class Endpoint : IStatusEndpoint
        {
            /// <summary>
            /// Each entry holds the method name and its arguments as ToString renders them, such as
            /// "ChangeMessageClient mxs.two False True".
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            public string Host = "mxs.one";
            public bool Active = true, Enabled = true, Connected = true;
            /// <summary>
            /// Shown by the view model as UnprocessedMessages, "5" until ClearData runs.
            /// </summary>
            public long Count = 5;

            public Status GetStatus()
            {
                // Only the MXS part varies; the other flags, the source and the number stay fixed.
                return new Status(true, false, true, false, EventClientSource.MicApi, 1, Mxs(Host, Connected), new Dictionary<string, object>());
            }

            MxsStatus Mxs(string host, bool connected)
            {
                // The fourth flag is true exactly when Count is 0.
                return new MxsStatus(Enabled, Active, connected, Count == 0, host, Count);
            }

            public void SetAlarm(IAlarm alarm) { }

            public void SetPropertyValue(string propertyName, string propertyValue) { }

            public void Restart() { Record("Restart"); }

            public MxsStatus ChangeMessageClient(string hostName, bool force, bool permanent)
            {
                Record("ChangeMessageClient " + hostName + " " + force + " " + permanent);
                Host = hostName;
                Active = true;
                // The permanent argument becomes Enabled, which the view shows as collection
                // enabled after restart.
                Enabled = permanent;
                return Mxs(hostName, true);
            }

            public MxsStatus TryMessageClient(string hostName)
            {
                Record("TryMessageClient " + hostName);
                // Every host except unreachable.example reports connected, so a test can make a
                // try fail on purpose.
                return Mxs(hostName, hostName != "unreachable.example");
            }

            public MxsStatus DisableMessageClient()
            {
                Record("DisableMessageClient");
                // Clears both flags and reports no host, which the view turns into the Disabled
                // state.
                Active = Enabled = false;
                return Mxs("", false);
            }

            public void ClearData()
            {
                Record("ClearData");
                Count = 0;
            }

            void Record(string call)
            {
                // The list is appended under a lock on itself, since requests are handled while
                // the test reads it.
                lock (Calls)
                {
                    Calls.Add(call);
                }
            }
        }

        class InlineView : IView
        {
            /// <summary>
            /// Runs the action at once on the calling thread, and the lock lets only one action run
            /// at a time.
            /// </summary>
            public void ExecuteOnUIThread(Action a)
            {
                lock (this)
                {
                    a();
                }
            }
        }

        static IRpcController Serve(Endpoint endpoint)
        {
            // The presenter looks for the service on these ports; disposing the controller stops
            // the answers, which the first test uses to bring the notice back.
            return new ServerHttpController(endpoint, new ConsoleErrorLogger(), Presenter.ServicePorts[0]);
        }

        static Presenter Start(ViewModel viewModel)
        {
            var presenter = new Presenter { ViewModel = viewModel, View = new InlineView() };
            // OnLoad starts the polling, and each test calls OnUnload in finally to stop it.
            presenter.OnLoad();
            return presenter;
        }

        [Fact]
        public void StatusIsShownWhileTheServiceAnswersAndTheNoticeWhileItIsDown()
        {
            var viewModel = new ViewModel();
            var presenter = Start(viewModel);
            try
            {
                // With nothing listening yet, the presenter settles on Disconnected, with the
                // settings hidden and input off.
                ServiceRun.WaitFor(() => viewModel.State == ControllerStateMachine.Disconnected && !viewModel.SettingsVisible && !viewModel.UIEnabled, 15);
                var endpoint = new Endpoint();
                using (Serve(endpoint))
                {
                    // The settings appear once a poll reaches the server.
                    ServiceRun.WaitFor(() => viewModel.SettingsVisible, 15);
                    Assert.True(viewModel.UIEnabled);
                    Assert.Equal("mxs.one", viewModel.MxsServer);
                    Assert.Equal("5", viewModel.UnprocessedMessages);
                    Assert.True(viewModel.DataCollectionEnabled);
                    Assert.True(viewModel.EnableDataCollectionAfterRestart);
                    Assert.Equal(DesignButtonMode.StateColored, viewModel.ButtonMode);
                    Assert.Equal(ControllerStateMachine.Enabled, viewModel.State);
                    Assert.Equal("Connected to MXS mxs.one", viewModel.MxsInfo);

                    // A status change shows at the next poll: collecting, but the MXS is away.
                    endpoint.Connected = false;
                    // Connected false only changes the MXS part, so collection stays on but the
                    // state drops to the warning level.
                    ServiceRun.WaitFor(() => viewModel.State == ControllerStateMachine.EnabledWithWarnings, 15);
                    Assert.Equal("MXS mxs.one is not connected", viewModel.MxsInfo);
                }
                // Leaving the using disposes the server, and the next failed poll hides the
                // settings again.
                ServiceRun.WaitFor(() => !viewModel.SettingsVisible && viewModel.State == ControllerStateMachine.Disconnected, 15);
            }
            finally
            {
                presenter.OnUnload();
            }
        }

        [Fact]
        public void TheUsersChangesBecomeControlRequests()
        {
            var endpoint = new Endpoint();
            var viewModel = new ViewModel();
            // Here the server runs before the presenter, so the first poll already succeeds.
            using (Serve(endpoint))
            {
                var presenter = Start(viewModel);
                try
                {
                    ServiceRun.WaitFor(() => viewModel.UIEnabled, 15);
                    // A typed host that answers is tested, then applied, keeping "after restart".
                    viewModel.MxsServer = "mxs.two";
                    // "False True" means not forced and permanent, because
                    // EnableDataCollectionAfterRestart was still on from the status.
                    ServiceRun.WaitFor(() => endpoint.Calls.Contains("ChangeMessageClient mxs.two False True"), 15);
                    Assert.Contains("TryMessageClient mxs.two", endpoint.Calls);
                    ServiceRun.WaitFor(() => viewModel.MxsInfo == "Connected to MXS mxs.two", 15);
                    // One that does not answer is only reported.
                    viewModel.MxsServer = "unreachable.example";
                    ServiceRun.WaitFor(() => viewModel.MxsInfo == "MXS unreachable.example can not be reached", 15);

                    viewModel.DataCollectionEnabled = false;
                    // Switching collection off sends DisableMessageClient; the endpoint then
                    // reports Enabled false, which clears the after-restart box.
                    ServiceRun.WaitFor(() => endpoint.Calls.Contains("DisableMessageClient") && viewModel.State == ControllerStateMachine.Disabled, 15);
                    Assert.False(viewModel.EnableDataCollectionAfterRestart);
                    // Collection on now keeps the change in memory only: orange until it is on after restart too.
                    viewModel.DataCollectionEnabled = true;
                    // Turning it on again resends the last typed host, unreachable.example, forced
                    // and not permanent, which the view shows as Settings.
                    ServiceRun.WaitFor(() => endpoint.Calls.Contains("ChangeMessageClient unreachable.example True False") && viewModel.State == ControllerStateMachine.Settings, 15);
                    viewModel.EnableDataCollectionAfterRestart = true;
                    // Ticking after restart repeats the change with permanent True, and the state
                    // reaches Enabled.
                    ServiceRun.WaitFor(() => endpoint.Calls.Contains("ChangeMessageClient unreachable.example True True") && viewModel.State == ControllerStateMachine.Enabled, 15);

                    viewModel.ClearData();
                    // ClearData sets Count to 0, so the next status shows "0".
                    ServiceRun.WaitFor(() => endpoint.Calls.Contains("ClearData") && viewModel.UnprocessedMessages == "0", 15);
                    viewModel.RestartService();
                    ServiceRun.WaitFor(() => endpoint.Calls.Contains("Restart"), 15);
                }
                finally
                {
                    presenter.OnUnload();
                }
            }
        }

        [Fact]
        public void TimeSettingsOpenTheControlPanelApplet()
        {
            var viewModel = new ViewModel();
            var presenter = new Presenter { ViewModel = viewModel, View = new InlineView() };
            // A fresh folder per run holds the recorder and the file it writes.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            var current = Environment.CurrentDirectory;
            // The applet is found like Windows finds control.exe: here a recorder in the working folder.
            File.WriteAllText(Path.Combine(folder, "control.exe"), "#!/bin/sh\necho \"$@\" > opened.txt\n");
            // Made executable so that Process.Start can run it as a program.
            Process.Start("chmod", "+x " + Path.Combine(folder, "control.exe")).WaitForExit();
            try
            {
                // Set before OnLoad and restored in finally, because the lookup follows the
                // current directory and that setting is process-wide.
                Environment.CurrentDirectory = folder;
                presenter.OnLoad();
                viewModel.OpenCpl();
                ServiceRun.WaitFor(() => File.Exists(Path.Combine(folder, "opened.txt")), 15);
                // The applet name is the only argument passed.
                Assert.Equal("timedate.cpl", File.ReadAllText(Path.Combine(folder, "opened.txt")).Trim());
            }
            finally
            {
                presenter.OnUnload();
                Environment.CurrentDirectory = current;
            }
        }

        [Fact]
        public void TrayIconFollowsTheStateAndItsMenuTheWindow()
        {
            using (var form = new FormLorrerixHmi { TrayIconHost = true })
            {
                // The icon is private, so it is fetched by reflection from the _notifyIcon field.
                var icon = (NotifyIcon)typeof(FormLorrerixHmi).GetField("_notifyIcon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                form.DataContext.State = ControllerStateMachine.Enabled;
                // The pixel at (8, 8) carries the state colour, green (0, 128, 0) for Enabled,
                // orange for Settings and red for Disabled, and each State change redraws the
                // icon.
                Assert.Equal(Color.FromArgb(0, 128, 0).ToArgb(), icon.Icon.ToBitmap().GetPixel(8, 8).ToArgb());
                form.DataContext.State = ControllerStateMachine.Settings;
                Assert.Equal(Color.Orange.ToArgb(), icon.Icon.ToBitmap().GetPixel(8, 8).ToArgb());
                form.DataContext.State = ControllerStateMachine.Disabled;
                Assert.Equal(Color.Red.ToArgb(), icon.Icon.ToBitmap().GetPixel(8, 8).ToArgb());

                var menu = icon.ContextMenu;
                // OnPopup is protected; calling it runs the menu's Popup handling as a user
                // opening the menu would, which sets which items are visible.
                var popup = typeof(ContextMenu).GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance);
                // In tray mode the window stays hidden when first shown; the menu offers Show.
                form.Show();
                Assert.False(form.Visible);
                popup.Invoke(menu, new object[] { EventArgs.Empty });
                // Item 0 hides the window and item 1 shows it, and only the one that applies is
                // visible.
                Assert.False(menu.MenuItems[0].Visible);
                Assert.True(menu.MenuItems[1].Visible);
                menu.MenuItems[1].PerformClick();
                Assert.True(form.Visible);
                popup.Invoke(menu, new object[] { EventArgs.Empty });
                Assert.True(menu.MenuItems[0].Visible);
                Assert.False(menu.MenuItems[1].Visible);
                menu.MenuItems[0].PerformClick();
                Assert.False(form.Visible);
                icon.Dispose();
            }
        }

        [Fact]
        public void DiagnosticToolStartsTheProgramNotItsConfig()
        {
            // A shell script under the name the menu starts, in the test assembly's folder, with a
            // .config of the same name beside it.
            var tool = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MI_DiagnosticsTool.v1.exe");
            var started = tool + ".started";
            // $0 is the script's own path, so running it leaves the file tool + ".started".
            File.WriteAllText(tool, "#!/bin/sh\ntouch \"$0.started\"\n");
            File.WriteAllText(tool + ".config", "<configuration />");
            Process.Start("chmod", "+x " + tool).WaitForExit();
            try
            {
                using (var form = new FormLorrerixHmi { TrayIconHost = true })
                {
                    var icon = (NotifyIcon)typeof(FormLorrerixHmi).GetField("_notifyIcon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                    // Item 2 starts the tool; the marker appears only if the program itself ran,
                    // not its config.
                    icon.ContextMenu.MenuItems[2].PerformClick();
                    ServiceRun.WaitFor(() => File.Exists(started), 15);
                    icon.Dispose();
                }
            }
            finally
            {
                // All three files are removed even when the wait fails.
                File.Delete(tool);
                File.Delete(tool + ".config");
                File.Delete(started);
            }
        }

        [Fact]
        public void ApplicationExitClosesTheTrayWindowThatTheUsersCloseHides()
        {
            FormLorrerixHmi form = null;
            bool hiddenOnClose = false;
            // The form gets its own STA thread and message loop, as Application.Run needs;
            // IsBackground keeps a hung loop from holding the test process open.
            var thread = new System.Threading.Thread(() =>
            {
                form = new FormLorrerixHmi { TrayIconHost = true };
                // A Windows Forms timer ticks on the form's own thread every 100 ms.
                var timer = new Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    // Shown once the first poll's status is in and before the next poll: under Mono a Show waits
                    // for the window to be mapped and does not return when a poll's Invoke comes in meanwhile.
                    if (!form.DataContext.SettingsVisible)
                    {
                        return;
                    }
                    timer.Stop();
                    form.Show();
                    // Close on a tray window only hides it: right after, the form must be neither
                    // disposed nor visible.
                    form.Close();
                    hiddenOnClose = !form.IsDisposed && !form.Visible;
                    // Application.Exit closes the forms and ends the message loop, so Run returns
                    // and the thread finishes.
                    Application.Exit();
                };
                timer.Start();
                Application.Run(form);
            }) { IsBackground = true };
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            // The server lets the first poll succeed, which the tick waits for.
            using (Serve(new Endpoint()))
            {
                thread.Start();
                // Fails if the loop has not ended within 15000 ms.
                Assert.True(thread.Join(15000));
            }
            Assert.True(hiddenOnClose);
            // Application.Exit disposed the form that Close had only hidden.
            Assert.True(form.IsDisposed);
            ((NotifyIcon)typeof(FormLorrerixHmi).GetField("_notifyIcon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Dispose();
        }
    }
}
