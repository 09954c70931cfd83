/*
 * Combines message sending with machine info, Rabbit settings, changing, disabling or testing the
 * message client by hostname, and clearing data, all behind one disposable service.
 */
using System;
using Fenvovan.LORRERIX.DataAcquiring;
using Fenvovan.LORRERIX.DataAcquiring.Status;
using Fenvovan.LORRERIX.Rabbit;

namespace Fenvovan.LORRERIX.WelraTo
{
    /// <summary>
    /// Provides functionality to support service
    /// </summary>
    public interface IHelperServices : IMessageService, IDisposable
    {
        IMachineInfo MachineInfo { get; }
        RabbitSettings RabbitSettings { get; }

        MxsStatus ExchangeMessageClient(string hostname, bool force, bool permanent);
        MxsStatus DisableMessageClient();
        MxsStatus TestMessageClientConectivity(string hostname);

        void ClearData();
    }
}
