/*
 * Kinds of monitoring message, from restarts and configuration changes to periodic reports.
 */
namespace Fenvovan.LORRERIX.WelraTo
{
    public enum MonitoringMessageType
    {
        ServiceRestart,
        MxsUrlChanged,
        ConfigurationUpdate,
        Periodic,
        RestartNeeded
    }
}
