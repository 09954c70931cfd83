using Fenvovan.LORRERIX.DataAcquiring.Monitoring;

namespace Fenvovan.LORRERIX.DataAcquiring.Status
{
    /// <summary>
    /// The service side of the control requests that Helper.Evaluate dispatches.
    /// </summary>
    public interface IStatusEndpoint
    {
        Status GetStatus();

        void SetAlarm(IAlarm alarm);

        void SetPropertyValue(string propertyName, string propertyValue);

        void Restart();

        /// <summary>
        /// Switches the message client to hostName: force switches even when the new host does
        /// not answer, permanent keeps the change in the settings file.
        /// </summary>
        MxsStatus ChangeMessageClient(string hostName, bool force, bool permanent);

        MxsStatus TryMessageClient(string hostName);

        MxsStatus DisableMessageClient();

        /// <summary>
        /// Drops the messages not yet sent.
        /// </summary>
        void ClearData();
    }
}
