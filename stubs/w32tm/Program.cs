// Stands in for Windows' w32tm.exe on Mono's registry and the service control manager stand-in:
//   w32tm /dumpreg [/subkey:<key>]   lists the values of HKLM\SYSTEM\CurrentControlSet\Services\W32Time[\<key>]
//                                    as "Value Name / Value Type / Value Data" columns, as w32tm does;
//   w32tm /resync ...                asks the time service to resynchronise: fails unless W32Time is running.
// Errors go to standard error with exit code 1.
using System;
using System.Linq;
using System.ServiceProcess;
using Microsoft.Win32;

namespace W32tm
{
    public static class Program
    {
        const string W32TimeKey = @"SYSTEM\CurrentControlSet\Services\W32Time";

        public static int Main(string[] args)
        {
            if (args.Contains("/dumpreg", StringComparer.OrdinalIgnoreCase))
            {
                var subkey = args.Where(x => x.StartsWith("/subkey:", StringComparison.OrdinalIgnoreCase)).Select(x => x.Substring(8)).FirstOrDefault();
                return DumpReg(subkey == null ? W32TimeKey : W32TimeKey + @"\" + FindSubkey(W32TimeKey, subkey));
            }
            if (args.Contains("/resync", StringComparer.OrdinalIgnoreCase))
            {
                var service = ServiceController.GetServices().FirstOrDefault(x => string.Equals(x.ServiceName, "W32Time", StringComparison.OrdinalIgnoreCase));
                if (service == null || service.Status != ServiceControllerStatus.Running)
                {
                    Console.Error.WriteLine("The following error occurred: The service has not been started. (0x80070426)");
                    return 1;
                }
                // Real w32tm has the time service fetch time from its source, and it can report
                // that no time data was available. This stub only checks that W32Time is running
                // and then prints these two success lines without any resynchronisation.
                Console.WriteLine("Sending resync command to local computer");
                Console.WriteLine("The command completed successfully.");
                return 0;
            }
            Console.Error.WriteLine("The following error occurred: The parameter is incorrect. (0x80070057)");
            return 1;
        }

        static int DumpReg(string keyPath)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(keyPath))
            {
                if (key == null)
                {
                    Console.Error.WriteLine("The following error occurred: The system cannot find the file specified. (0x80070002)");
                    return 1;
                }
                Console.WriteLine("{0,-27}{1,-20}{2}", "Value Name", "Value Type", "Value Data");
                Console.WriteLine(new string('-', 60));
                Console.WriteLine();
                foreach (var name in key.GetValueNames())
                {
                    Console.WriteLine("{0,-27}{1,-20}{2}", name, TypeName(key.GetValueKind(name)), key.GetValue(name));
                }
                return 0;
            }
        }

        /// <summary>
        /// Mono hands Process arguments over like a POSIX shell, which drops a lone backslash
        /// ("TimeProviders\NtpClient" arrives as "TimeProvidersNtpClient"), so a subkey is also found by its path
        /// without separators.
        /// </summary>
        static string FindSubkey(string keyPath, string subkey)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(keyPath))
            {
                if (key == null || key.OpenSubKey(subkey) != null)
                {
                    return subkey;
                }
                foreach (var name in key.GetSubKeyNames())
                {
                    if (string.Equals(name, subkey, StringComparison.OrdinalIgnoreCase))
                    {
                        return name;
                    }
                    if (subkey.StartsWith(name, StringComparison.OrdinalIgnoreCase))
                    {
                        var rest = FindSubkey(keyPath + @"\" + name, subkey.Substring(name.Length));
                        using (var found = key.OpenSubKey(name + @"\" + rest))
                        {
                            if (found != null)
                            {
                                return name + @"\" + rest;
                            }
                        }
                    }
                }
                return subkey;
            }
        }

        static string TypeName(RegistryValueKind kind)
        {
            switch (kind)
            {
                case RegistryValueKind.DWord:
                    return "REG_DWORD";
                case RegistryValueKind.QWord:
                    return "REG_QWORD";
                case RegistryValueKind.ExpandString:
                    return "REG_EXPAND_SZ";
                case RegistryValueKind.MultiString:
                    return "REG_MULTI_SZ";
                case RegistryValueKind.Binary:
                    return "REG_BINARY";
                default:
                    return "REG_SZ";
            }
        }
    }
}
