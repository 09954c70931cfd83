// Part of the service control manager stand-in: where services, their start types and their states are kept.
using System.Linq;
using Microsoft.Win32;

namespace System.ServiceProcess
{
    /// <summary>
    /// A service is a key under HKLM\SYSTEM\CurrentControlSet\Services with a Start value (0 boot ... 4 disabled), as
    /// on Windows. Its state (running or stopped), which Windows keeps in memory, is kept under
    /// HKLM\SYSTEM\CurrentControlSet\Control\ServiceStandIn, one value per service; none means stopped.
    /// </summary>
    internal static class Services
    {
        internal const string ServicesKey = @"SYSTEM\CurrentControlSet\Services";
        internal const string StatesKey = @"SYSTEM\CurrentControlSet\Control\ServiceStandIn";
        internal const int Disabled = 4;

        internal static string[] Names()
        {
            using (var services = Registry.LocalMachine.OpenSubKey(ServicesKey))
            {
                if (services == null)
                {
                    return new string[0];
                }
                return services.GetSubKeyNames().Where(name => StartType(name) != null).ToArray();
            }
        }

        internal static string Find(string name)
        {
            return Names().FirstOrDefault(x => string.Equals(x, name, StringComparison.OrdinalIgnoreCase));
        }

        internal static int? StartType(string name)
        {
            using (var service = Registry.LocalMachine.OpenSubKey(ServicesKey + @"\" + name))
            {
                return service?.GetValue("Start") as int?;
            }
        }

        internal static void SetStartType(string name, int startType)
        {
            using (var service = Registry.LocalMachine.OpenSubKey(ServicesKey + @"\" + name, true))
            {
                service.SetValue("Start", startType, RegistryValueKind.DWord);
            }
        }

        internal static ServiceControllerStatus State(string name)
        {
            using (var states = Registry.LocalMachine.OpenSubKey(StatesKey))
            {
                var state = states?.GetValue(name) as string;
                return state == null ? ServiceControllerStatus.Stopped : (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), state);
            }
        }

        internal static void SetState(string name, ServiceControllerStatus state)
        {
            using (var states = Registry.LocalMachine.CreateSubKey(StatesKey))
            {
                states.SetValue(name, state.ToString());
            }
        }
    }
}
