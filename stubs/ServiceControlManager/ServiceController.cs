// Stands in for System.ServiceProcess.ServiceController on the service control manager stand-in (see Services.cs):
// list the services, read a service's state, start and stop it.
using System.Linq;
using System.Threading;

namespace System.ServiceProcess
{
    public class ServiceController
    {
        ServiceController(string serviceName)
        {
            ServiceName = serviceName;
        }

        public string ServiceName { get; private set; }

        public ServiceControllerStatus Status
        {
            // Reads the stored state on every get, while the real ServiceController caches Status
            // until Refresh is called.
            get { return Services.State(ServiceName); }
        }

        public static ServiceController[] GetServices()
        {
            return Services.Names().Select(name => new ServiceController(name)).ToArray();
        }

        /// <summary>
        /// Like Windows, refuses a disabled service (error 1058) and a service that is already running.
        /// </summary>
        public void Start()
        {
            if (Services.StartType(ServiceName) == Services.Disabled)
            {
                throw new InvalidOperationException("Cannot start service " + ServiceName + " on computer '.': the service is disabled.");
            }
            if (Status == ServiceControllerStatus.Running)
            {
                throw new InvalidOperationException("Cannot start service " + ServiceName + " on computer '.': an instance of the service is already running.");
            }
            // Sets Running at once; the real Start only sends the start request, so the service
            // passes through StartPending first.
            Services.SetState(ServiceName, ServiceControllerStatus.Running);
        }

        public void Stop()
        {
            if (Status == ServiceControllerStatus.Stopped)
            {
                throw new InvalidOperationException("Cannot stop " + ServiceName + " service on computer '.': the service has not been started.");
            }
            Services.SetState(ServiceName, ServiceControllerStatus.Stopped);
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (Status != desiredStatus)
            {
                if (DateTime.UtcNow > end)
                {
                    throw new TimeoutException("Time out has expired and the operation has not been completed.");
                }
                Thread.Sleep(100);
            }
        }
    }
}
