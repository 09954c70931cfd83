// Stands in for System.ServiceProcess.ServiceControllerStatus (see Services.cs).
namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        Running = 4
    }
}
