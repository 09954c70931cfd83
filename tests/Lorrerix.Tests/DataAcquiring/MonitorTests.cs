using System.Collections.Generic;
using Fenvovan.LORRERIX.DataAcquiring;
using Xunit;

namespace Lorrerix.Tests.DataAcquiring
{
    [Collection("PLC")]
    public class MonitorTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test starts with an empty
        /// list.
        /// </summary>
        private readonly List<string> _reported = new List<string>();

        private AdsMonitor Monitor(Plc plc)
        {
            // The operator's part: once asked, the HMI goes to manual, which the PLC shows in .PDC_READ.
            return new AdsMonitor(plc.Settings, check => _reported.Add(check.Name),
                (monitor, check, passed) => _reported.Add(passed ? check.SuccedMessage : check.ErrorMessage),
                (text, endOfLine) => { if (text != null && text.StartsWith("Change mode")) plc.Set(".PDC_READ.nOpMode=1"); },
                plc.Logger);
        }

        [Fact]
        public void AdsMonitorRunsTheChecksInOrderOnThePlc()
        {
            var plc = new Plc();
            // All seven checks pass, and each adds its name followed by its success message, which
            // gives the fourteen entries below in order.
            Assert.True(Monitor(plc).Run());
            Assert.Equal(new[]
            {
                "Release mode check", "Application is running in RELEASE mode.", "Ads connection check", "Connection to ADS succeded.",
                "Ads get connection parameters automaticaly", "Retrieved connection params with API", "Ads read", "Read from ADS succeded.",
                "Variable set", "Find all variables that are needed.", "Runtime variable set", "Find all variables that are needed.",
                "Variable change", "At least one importand variable change was detected."
            }, _reported);
        }

        [Fact]
        public void AdsMonitorStopsAtTheFirstFailedCheck()
        {
            var plc = new Plc();
            plc.Settings.Port = 802;
            Assert.False(Monitor(plc).Run());
            Assert.Equal("Cannot connect to ADS. Check value of property <ip> and <port> in ProgramSettings!", _reported[_reported.Count - 1]);
            Assert.Contains(plc.Logger.Lines, x => x.Contains("Target machine not found"));

            _reported.Clear();
            plc.Settings.Debug = true;
            Assert.False(Monitor(plc).Run());
            // In debug mode the first check, the release mode check, already fails, giving just
            // its name and its error message before the run stops.
            Assert.Equal(2, _reported.Count);
        }

        [Fact]
        public void RawDataMonitorReportsSavingAsInfo()
        {
            var plc = new Plc();
            // No output callback is passed; only the severity and the result of each run are
            // recorded.
            var monitor = new RawDataMonitor(plc.Settings, check => { }, (m, check, passed) => _reported.Add(m.Severity + " " + passed), null, plc.Logger);
            Assert.True(monitor.Run());
            plc.Settings.SaveRawData = true;
            Assert.False(monitor.Run());
            Assert.Equal(new[] { "INFO True", "INFO False" }, _reported);
        }
    }
}
