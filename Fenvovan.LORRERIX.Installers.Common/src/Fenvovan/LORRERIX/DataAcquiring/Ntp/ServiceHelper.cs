/*
 * Reads Windows service settings from HKLM\SYSTEM\CurrentControlSet\Services. GetStartUpType
 * returns any service's Start value as a ServiceStartupType. The remaining methods read values
 * under the W32Time key and wrap them in W32TimeNtpClient and W32TimeParameters. A missing key
 * raises a plain Exception, while a missing value ends in a cast or null-reference exception in
 * the wrapping methods.
 */
namespace Fenvovan.LORRERIX.DataAcquiring.Ntp
{
    using System;
    using Microsoft.Win32;
    using Fenvovan.LORRERIX.Installers.Common.Win32Time;

    public static class ServiceHelper
    {
        public static ServiceStartupType GetStartUpType(string serviceName)
        {
            var servicesPath = @"SYSTEM\CurrentControlSet\Services\";
            // An absent service key and an absent Start value both fall through to the exception
            // below.
            using (var registryKey = Registry.LocalMachine.OpenSubKey(servicesPath + serviceName))
            {
                if (registryKey != null)
                {
                    var result = registryKey.GetValue("Start");
                    registryKey.GetValue("DelayedAutoStart");
                    if (result != null)
                    {
                        // Start is a DWORD and comes back boxed as int, so it is unboxed to int
                        // before the enum cast.
                        return (ServiceStartupType) (int) result;
                    }
                }
            }

            throw new Exception("Service does not exist");
        }

        public static object GetW32RegistryPropertyValue(string subKey, string propertyName)
        {
            var servicesPath = @"SYSTEM\CurrentControlSet\Services\";
            var serviceName = "W32Time";
            var servicePath = servicesPath + serviceName;
            // A null or blank subKey reads from the W32Time key itself.
            var keyPath = !string.IsNullOrWhiteSpace(subKey) ? servicePath + "\\" + subKey : servicePath;

            using (var registryKey = Registry.LocalMachine.OpenSubKey(keyPath))
            {
                if (registryKey == null)
                {
                    throw new Exception("Property does not exist");
                }

                // Returns null when the key exists but has no value of that name.
                return registryKey.GetValue(propertyName);
            }
        }

        public static W32TimeNtpClient GetW32TimeNtpClient()
        {
            var subKey = @"TimeProviders\NtpClient";
            var propertyName = "SpecialPollInterval";
            // SpecialPollInterval is read as a DWORD; if the value is missing, the int cast
            // throws.
            var result = (int) GetW32RegistryPropertyValue(subKey, propertyName);

            return new W32TimeNtpClient(result);
        }

        public static W32TimeParameters GetW32TimeParameters()
        {
            var subKey = @"Parameters";
            var propertyName = "NtpServer";
            // NtpServer is expected as "server,flags" with hex flags; e.g. "host,0x9" gives server
            // "host" and flags 9. A value with no comma makes result[1] throw.
            var result = ((string) GetW32RegistryPropertyValue(subKey, propertyName)).Split(',');

            var ntpServer = result[0];
            var pollConfig = (W32TimePollConfig) Convert.ToInt32(result[1], 16);

            return new W32TimeParameters(ntpServer, pollConfig);
        }
    }
}
