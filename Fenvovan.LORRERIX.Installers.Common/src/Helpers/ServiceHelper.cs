/*
 * Finds Windows services by name and reads or writes registry values under the W32Time service
 * key, turning the stored values into W32TimeNtpClient and W32TimeParameters objects. The registry
 * methods throw a plain Exception when the key cannot be opened.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using Fenvovan.LORRERIX.Installers.Common.Win32Time;
using Microsoft.Win32;

namespace Fenvovan.LORRERIX.Installers.Common.Helpers
{
    public static class ServiceHelper
    {
        public static ServiceController GetService(string name)
        {
            // The comparison ignores case through ToLowerInvariant on both sides; null is returned
            // when no service matches.
            return ServiceController.GetServices().FirstOrDefault(x => x.ServiceName.ToLowerInvariant() == name.ToLowerInvariant());
        }

        public static ServiceStartupType GetStartUpType(string serviceName)
        {
            using (var registryKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + serviceName))
            {
                if (registryKey == null)
                {
                    throw new Exception("Service does not exist");
                }

                var startValue = registryKey.GetValue("Start");
                registryKey.GetValue("DelayedAutoStart");
                if (startValue != null)
                {
                    // The boxed value is unboxed as int before the enum cast, so a Start value
                    // stored as anything but a DWORD throws InvalidCastException.
                    return (ServiceStartupType) (int) startValue;
                }
                throw new Exception("Value does not exist");
            }
        }

        public static object GetW32RegistryPropertyValue(string subKey, string propertyName)
        {
            // We have no more direct access to the service as it would be to get,
            // so we need to get the values from the registry directly.
            var keyPath = string.IsNullOrWhiteSpace(subKey)
                              ? @"SYSTEM\CurrentControlSet\Services\W32Time"
                              : @"SYSTEM\CurrentControlSet\Services\W32Time\" + subKey;
            using (var registryKey = Registry.LocalMachine.OpenSubKey(keyPath))
            {
                if (registryKey == null)
                {
                    throw new Exception("Property does not exist");
                }
                // GetValue returns null when the value name is absent, which callers that cast the
                // result must handle.
                return registryKey.GetValue(propertyName);
            }
        }

        public static void SetW32RegistryPropertyValue(string subKey, string propertyName, object propertyValue)
        {
            var keyPath = string.IsNullOrWhiteSpace(subKey)
                              ? @"SYSTEM\CurrentControlSet\Services\W32Time"
                              : @"SYSTEM\CurrentControlSet\Services\W32Time\" + subKey;
            // The key is opened writable, so this needs permission to write under
            // HKEY_LOCAL_MACHINE.
            using (var registryKey = Registry.LocalMachine.OpenSubKey(keyPath, true))
            {
                if (registryKey == null)
                {
                    throw new Exception("Property does not exist");
                }
                registryKey.SetValue(propertyName, propertyValue);
            }
        }

        public static W32TimeNtpClient GetW32TimeNtpClient()
        {
            // A missing SpecialPollInterval returns null, and the int unboxing then throws.
            return new W32TimeNtpClient((int)GetW32RegistryPropertyValue(@"TimeProviders\NtpClient", "SpecialPollInterval"));
        }

        public static W32TimeParameters GetW32TimeParameters()
        {
            var ntpServerString = (string) GetW32RegistryPropertyValue(@"Parameters", "NtpServer");
            try
            {
                // Only the first space-separated entry is used; for example "srvA,0x9 srvB,0x1"
                // yields parts "srvA" and "0x9", and base-16 Convert.ToInt32 accepts the 0x
                // prefix, giving 9.
                var parts = ntpServerString.Split(' ')[0].Split(',');
                var serverName = parts[0];
                var mode = (W32TimePollConfig) Convert.ToInt32(parts[1], 16);
                return new W32TimeParameters(serverName, mode);
            }
            catch (Exception)
            {
                // A null string, a missing comma or a non-hex flag all end here, and the original
                // exception is dropped in favour of one showing the raw setting.
                throw new Exception("NTP server config wrong: [" + ntpServerString + "]");
            }
        }

    }
}
