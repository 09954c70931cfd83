/*
 * Checks the NTP settings tester and its fix against W32Time settings written to the machine
 * registry. Machine writes the startup type, the NtpServer string and SpecialPollInterval,
 * optionally starts the service, and returns W32Time.FromRegistry; the validators report problems
 * as DialogHelper results with error codes, and null means a check passed. The constructor puts
 * the test folder first on PATH so w32tm is found there, and Dispose removes the written keys so
 * each test starts without settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenvovan.LORRERIX.Installers.Common.Helpers;
using Fenvovan.LORRERIX.Installers.Common.Win32Time;
using Fenvovan.LORRERIX.Installers.FenvovanCustomActions.NTP;
using Microsoft.Win32;
using Xunit;

namespace Lorrerix.Tests.Installers
{
    /// <summary>
    /// The time service's settings live in Mono's machine registry (root, as .ci/run runs the tests), its state in
    /// the service control manager stand-in; w32tm is the stand-in beside the tests. The NTP servers are chrony on
    /// 127.0.0.1 (.ci/run) and shifted stand-ins on 127.0.0.4; nobody answers on 127.0.0.3.
    /// </summary>
    public class NtpCheckTests : IDisposable
    {
        private const string W32TimeKey = @"SYSTEM\CurrentControlSet\Services\W32Time";
        /// <summary>
        /// Built once from the PATH at type load, with ':' as the Unix separator, so setting it in
        /// every test's constructor prepends the folder only once.
        /// </summary>
        private static readonly string Path = AppDomain.CurrentDomain.BaseDirectory + ":" + Environment.GetEnvironmentVariable("PATH");
        private readonly NtpSettingsTester tester = new NtpSettingsTester();

        public NtpCheckTests()
        {
            Environment.SetEnvironmentVariable("PATH", Path);
        }

        public void Dispose()
        {
            // With throwOnMissingSubKey false, a key that was never written is skipped without
            // error.
            Registry.LocalMachine.DeleteSubKeyTree(W32TimeKey, false);
            Registry.LocalMachine.DeleteSubKeyTree(@"SYSTEM\CurrentControlSet\Control\ServiceStandIn", false);
        }

        /// <summary>
        /// The NtpServer value is a host followed by a hex flag, as in "time.example,0x8", and
        /// W32Time reads the flag back as NtpServerConfig, 8 here.
        /// </summary>
        private static W32Time Machine(ServiceStartupType start, string ntpServer, int pollInterval, bool running = false)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(W32TimeKey))
            {
                key.SetValue("Start", (int)start, RegistryValueKind.DWord);
            }
            using (var key = Registry.LocalMachine.CreateSubKey(W32TimeKey + @"\Parameters"))
            {
                key.SetValue("NtpServer", ntpServer);
            }
            using (var key = Registry.LocalMachine.CreateSubKey(W32TimeKey + @"\TimeProviders\NtpClient"))
            {
                key.SetValue("SpecialPollInterval", pollInterval, RegistryValueKind.DWord);
            }
            if (running)
            {
                // Started through ServiceHelper so that ValidateNtpIsRunning sees a running
                // service.
                ServiceHelper.GetService("W32Time").Start();
            }
            return W32Time.FromRegistry();
        }

        private static IEnumerable<int> Codes(IEnumerable<Fenvovan.LORRERIX.Installers.Common.DialogHelper> results)
        {
            // Null results are checks that passed, so only the failures' codes remain, in order,
            // and all passing gives an empty sequence.
            return results.Where(x => x != null).Select(x => x.ErrorCode);
        }

        [Fact]
        public void SnapshotFromRegistryOrW32tmIsChecked()
        {
            var disabled = Machine(ServiceStartupType.Disabled, "time.example,0x8", 7200);
            // A disabled service with a foreign server, flag 0x8 and 7200 s polling fails four
            // settings checks.
            Assert.Equal(new[] { 301, 305, 306, 311 }, Codes(tester.ValidateNtpSettings(disabled, "127.0.0.1")));
            Assert.Equal(303, tester.ValidateNtpIsRunning(disabled).ErrorCode);

            // Reading the same settings through w32tm gives back the registry values.
            var fromW32tm = W32Time.CreateFromW32Command();
            Assert.Equal("time.example", fromW32tm.Parameters.NtpServerUrl);
            Assert.Equal(8, (int)fromW32tm.Parameters.NtpServerConfig);
            Assert.Equal(7200, fromW32tm.NtpClient.SpecialPollInterval);

            var manual = Machine(ServiceStartupType.Manual, "127.0.0.1,0x9", 3600, true);
            // The right server, flag 0x9 and 3600 s leave only 302, and the same settings with
            // Automatic startup pass every check.
            Assert.Equal(new[] { 302 }, Codes(tester.ValidateNtpSettings(manual, "127.0.0.1")));
            Assert.Empty(tester.ValidateNtpSettings(Machine(ServiceStartupType.Automatic, "127.0.0.1,0x9", 3600), "127.0.0.1"));
            // The service was started with running true, so the running check passes.
            Assert.Null(tester.ValidateNtpIsRunning(manual));
        }

        [Fact]
        public void TimeIsComparedWithTheConfiguredServerAndTheMxs()
        {
            Assert.Equal(0, tester.ValidateNtp(Machine(ServiceStartupType.Automatic, "127.0.0.1,0x9", 3600), "127.0.0.1").ErrorCode);
            Assert.Equal(307, tester.ValidateNtp(Machine(ServiceStartupType.Automatic, "127.0.0.3,0x9", 3600), "127.0.0.1").ErrorCode);
            using (new ShiftedNtpServer("127.0.0.4", TimeSpan.FromSeconds(5)))
            {
                Assert.Equal(308, tester.ValidateNtp(Machine(ServiceStartupType.Automatic, "127.0.0.4,0x9", 3600), "127.0.0.1").ErrorCode);
            }
        }

        [Theory]
        [InlineData(5)]
        [InlineData(-5)]
        public void MxsAheadOrBehindIsReportedWithItsOffset(int shift)
        {
            // Here the MXS itself is off by shift seconds, while the configured server is correct.
            using (new ShiftedNtpServer("127.0.0.4", TimeSpan.FromSeconds(shift)))
            {
                var result = tester.ValidateNtp(Machine(ServiceStartupType.Automatic, "127.0.0.1,0x9", 3600), "127.0.0.4");
                Assert.Equal(310, result.ErrorCode);
                // DetailMessage carries the offset as a number, signed like the shift and within a
                // second of it.
                Assert.InRange(double.Parse(result.DetailMessage), shift - 1, shift + 1);
            }
        }

        [Theory]
        [InlineData(0)]
        [InlineData(5)]
        [InlineData(-5)]
        public void FixWritesTheSettingsStartsTheServiceAndResyncsAFarClock(int shift)
        {
            // Starts from the same wrong, disabled settings that fail the checks above.
            Machine(ServiceStartupType.Disabled, "time.example,0x8", 7200);
            using (new ShiftedNtpServer("127.0.0.4", TimeSpan.FromSeconds(shift)))
            {
                // Run by the Examples program, whose output shows w32tm's resync.
                var output = Programs.Example(null, new Dictionary<string, string> { { "PATH", Path } }, "installers", "ntp-fix", "127.0.0.4");
                // w32tm's resync output appears only when the clock differs from the MXS, not for
                // a shift of 0.
                Assert.Equal(shift != 0, output.Contains("Sending resync command to local computer"));
            }

            var fixedMachine = W32Time.FromRegistry();
            Assert.Empty(tester.ValidateNtpSettings(fixedMachine, "127.0.0.4"));
            Assert.Null(tester.ValidateNtpIsRunning(fixedMachine));
            Assert.Equal(9, (int)fixedMachine.Parameters.NtpServerConfig);
            Assert.Equal(3600, fixedMachine.NtpClient.SpecialPollInterval);
        }

        [Fact]
        public void FixWritesTheSettingsWhenTheMxsDoesNotAnswer()
        {
            tester.FixNtpSettings(Machine(ServiceStartupType.Disabled, "time.example,0x8", 7200), "127.0.0.3");
            Assert.Empty(tester.ValidateNtpSettings(W32Time.FromRegistry(), "127.0.0.3"));
        }
    }
}
