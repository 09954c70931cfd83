/*
 * Checks and repairs the Windows Time service setup against an expected time server URL.
 * ValidateNtpSettings and ValidateNtpIsRunning inspect a W32Time object and report DialogHelper
 * results. FixNtpSettings enables the service, writes registry values, restarts the service and
 * forces a resync. ValidateNtp queries time servers through GetNtpResponse, which turns an
 * NtpException into a failed NtpResponse. The W32Time argument is read as given; no method here
 * reloads it after changing the service.
 */
namespace Fenvovan.LORRERIX.Installers.FenvovanCustomActions.NTP
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Management;
    using System.ServiceProcess;
    using Common;
    using Common.Helpers;
    using Common.Win32Time;
    using DataAcquiring.Ntp;
    using ServiceHelper = Common.Helpers.ServiceHelper;

    public class NtpSettingsTester
    {
        /// <summary>
        /// Collects every failed check instead of stopping at the first one, so the list can hold
        /// several entries, or none when all checks pass. A start type that is neither Automatic
        /// nor Manual gives 301; Manual gives 302.
        /// </summary>
        public List<DialogHelper> ValidateNtpSettings(W32Time ntpSettings, string mxsUrl)
        {
            var errors = new List<DialogHelper>();
            if (ntpSettings.StartType != ServiceStartupType.Automatic)
            {
                if (ntpSettings.StartType != ServiceStartupType.Manual)
                {
                    var error = new DialogHelper(301, "NTP disabled", "NTP disabled", "NTP disabled");
                    errors.Add(error);
                }
                else
                {
                    var error = new DialogHelper(302, "NTP manual", "NTP manual", "NTP manual");
                    errors.Add(error);
                }
            }

            if ((ntpSettings.Parameters.NtpServerConfig & W32TimePollConfig.SpecialInterval) == 0)
            {
                var error = new DialogHelper(305, "Ntp type configured wrong", "Ntp type configured wrong", "Ntp type configured wrong");
                errors.Add(error);
            }

            // 3600 seconds is the largest accepted poll interval; FixNtpSettings writes the same
            // limit.
            if (ntpSettings.NtpClient.SpecialPollInterval > 3600)
            {
                var error = new DialogHelper(306, "Ntp poll interval to long", "Ntp poll interval to long", "Ntp poll interval to long");
                errors.Add(error);
            }

            // This is an exact, case-sensitive string comparison, so the same host written
            // differently still counts as a mismatch; it is reported only as a warning.
            if (ntpSettings.Parameters.NtpServerUrl != mxsUrl)
            {
                var error = new DialogHelper(311, "NTP url and MXS urls are different", string.Empty, string.Empty, DialogHelper.Level.Warning);
                errors.Add(error);
            }

            return errors;
        }

        /// <summary>
        /// Order matters: the service is enabled through WMI, the registry values are written, and
        /// the service is restarted so it reads them. Only then is the MXS offset measured and a
        /// resync forced.
        /// </summary>
        public void FixNtpSettings(W32Time ntpSettings, string mxsUrl)
        {
            if (this.IsServiceDisabled("W32Time"))
            {
                this.EnableTheService("W32Time");
            }

            // Maps a registry subkey and value name to the value to write. Only differing settings
            // are added, so an empty map means there is nothing to write.
            var settings = new Dictionary<Tuple<string, string>, object>();
            if (ntpSettings.StartType != ServiceStartupType.Automatic)
            {
                settings[Tuple.Create((string)null, "Start")] = (int)ServiceStartupType.Automatic;
            }

            var expectedW32TimePollConfig = (ntpSettings.Parameters.NtpServerConfig & W32TimePollConfig.SpecialInterval) == W32TimePollConfig.SpecialInterval;
            var mxsUrlHasChanged = ntpSettings.Parameters.NtpServerUrl != mxsUrl;
            if (expectedW32TimePollConfig == false || mxsUrlHasChanged == true)
            {
                var actualConfig = ntpSettings.Parameters.NtpServerConfig | W32TimePollConfig.SpecialInterval;
                // Written as the URL, a comma, 0x and the flags in lowercase hex without padding;
                // e.g. flags 10 give 0xa after the comma.
                string newValue = string.Format("{0},0x{1:x}", mxsUrl, (int)actualConfig);
                settings[Tuple.Create("Parameters", "NtpServer")] = newValue;
            }

            if (ntpSettings.NtpClient.SpecialPollInterval > 3600)
            {
                settings[Tuple.Create("TimeProviders\\NtpClient", "SpecialPollInterval")] = 3600;
            }

            // A restart also happens when nothing changed but the service was not running when the
            // settings were read.
            if (settings.Count > 0 || ntpSettings.Status != ServiceControllerStatus.Running)
            {
                foreach (var pair in settings)
                {
                    ServiceHelper.SetW32RegistryPropertyValue(pair.Key.Item1, pair.Key.Item2, pair.Value);
                }

                // Stop and start each wait at most 10 seconds; WaitForStatus throws
                // System.ServiceProcess.TimeoutException if the state is not reached, which ends
                // the method before the resync.
                var ser = ServiceHelper.GetService("W32Time");
                if (ser.Status != ServiceControllerStatus.Stopped)
                {
                    ser.Stop();
                    ser.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 10));
                }

                ser.Start();
                ser.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 10));
            }
            var respone = GetNtpResponse(new NtpTimeServer(mxsUrl), TimeServerType.GLOBAL);
            // No offset when the MXS does not answer: then there is nothing to resync with.
            var offset = respone.GetOffset();
            // Resync is forced only above one second either way: an offset of -1.4 s qualifies,
            // 0.8 s does not.
            if (offset.HasValue && Math.Abs(offset.Value.TotalSeconds) > 1)
            {
                using (var proc = new Process())
                {
                    proc.StartInfo.UseShellExecute = false;
                    proc.StartInfo.CreateNoWindow = true;
                    proc.StartInfo.FileName = "w32tm";
                    proc.StartInfo.Arguments = "/resync /force /update /manualpeerlist:" + mxsUrl;
                    proc.Start();
                    proc.WaitForExit();
                }
            }
        }

        /// <summary>
        /// Returns true if any WMI Win32_Service row with this name has StartMode Disabled, and
        /// false when no row is found.
        /// </summary>
        private bool IsServiceDisabled(string serviceName)
        {
            var query = string.Format("SELECT * FROM Win32_Service WHERE Name='{0}'", serviceName);
            var searcher = new ManagementObjectSearcher(query);
            var serviceInstances = searcher.Get();
            foreach (var instance in serviceInstances)
            {
                if (instance["StartMode"].ToString() == "Disabled")
                {
                    return true;
                }
            }

            return false;
        }

        private void EnableTheService(string serviceName)
        {
            string path = string.Format("Win32_Service.Name=\"{0}\"", serviceName);
            using (var service = new ManagementObject(path))
            {
                service.InvokeMethod("ChangeStartMode", new object[] { "Automatic" });
            }
        }

        /// <summary>
        /// Returns code 303 when the service was not running, otherwise null, so callers treat null
        /// as success.
        /// </summary>
        public DialogHelper ValidateNtpIsRunning(W32Time ntpSettings)
        {
            if (ntpSettings.Status != ServiceControllerStatus.Running)
            {
                return new DialogHelper(303, "Ntp not running", "Ntp not running", "Ntp not running");
            }

            return null;
        }

        /// <summary>
        /// Both servers are queried before any check, so both queries always run. Results in order:
        /// 307 if the configured server fails, 308 if its offset exceeds 1 s, a 310 warning if the
        /// MXS answered with an offset over 2 s, otherwise code 0 Ok. An MXS that does not answer
        /// is not reported.
        /// </summary>
        public DialogHelper ValidateNtp(W32Time ntpSettings, string mxsUrl)
        {
            var configuredTimeServer = new NtpTimeServer(ntpSettings.Parameters.NtpServerUrl);
            var mxsTimeServer = new NtpTimeServer(mxsUrl);

            NtpResponse response = GetNtpResponse(configuredTimeServer, TimeServerType.GLOBAL);
            NtpResponse responseLocal = GetNtpResponse(mxsTimeServer, TimeServerType.MXS);

            if (response.NtpException != null)
            {
                return new DialogHelper(307, "Ntp not reachable", response.NtpException.ToString(), "Ntp not reachable");
            }

            // GetOffset has a value here because the failure case returned above, and a successful
            // query always sets ServerTimeUtc in GetNtpResponse.
            var win32Offset = response.GetOffset().Value;
            if (Math.Abs(win32Offset.TotalSeconds) > 1)
            {
                return new DialogHelper(
                    308, 
                    string.Format("Ntp win difference too big [{0}s].", win32Offset.TotalSeconds), 
                    win32Offset.TotalSeconds.ToString(), 
                    "Ntp too far");
            }

            if (responseLocal.NtpException == null)
            {
                var currentOffset = responseLocal.GetOffset().Value;

                if (Math.Abs(currentOffset.TotalSeconds) > 2) 
                {
                    return new DialogHelper(
                        310, 
                        string.Format("Ntp win difference too big [{0}s].", currentOffset.TotalSeconds), 
                        currentOffset.TotalSeconds.ToString(), 
                        "Ntp on MXS too far",
                        DialogHelper.Level.Warning);
                }
            }

            return new DialogHelper(0, "Time difference acceptable [" + win32Offset.TotalSeconds + "s]", string.Empty, string.Empty, DialogHelper.Level.Ok);
        }

        /// <summary>
        /// Only NtpException becomes a failed response; any other exception from GetUtcTime
        /// propagates. The client time is read after the query returns, so the query's own duration
        /// counts toward the offset.
        /// </summary>
        public static NtpResponse GetNtpResponse(ITimeServer timeServer, TimeServerType timeServerType)
        {
            try
            {
                DateTime date = timeServer.GetUtcTime();
                return new NtpResponse(timeServer.ServerUrl, null, date, DateTime.UtcNow, timeServerType);
            }
            catch (NtpException ex)
            {
                return new NtpResponse(timeServer.ServerUrl, ex, null, DateTime.UtcNow, timeServerType);
            }
        }
    }
}
